/*
 * Supplies fixed sample data: routine descriptions, parts, shop products with subscriptions,
 * orders, balance top-up options and drives, plus empty collections for brands and part models.
 * Each method builds and returns a new collection on every call. The methods share no state and
 * need no order of calls. Only the parts list is randomized, and everything else is literal
 * values, so repeated calls give equal content.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ObmeLia.Enums;
using ObmeLia.Interfaces;
using ObmeLia.Models;

namespace ObmeLia.Services;

public class FakeDataService : IFakeDataService
{
    /// <summary>
    /// Returns seven descriptions in a fixed order, with only Description set. Each call builds a
    /// new list, so a caller may change it without affecting later results.
    /// </summary>
    public List<RoutineDescription> GetFakeRoutineDescriptions()
    {
        return new List<RoutineDescription>
        {
            new RoutineDescription { Description = "Steering rack reboot" },
            new RoutineDescription { Description = "Real-life speed simulation" },
            new RoutineDescription { Description = "Crush-test routine" },
            new RoutineDescription { Description = "Update firmware" },
            new RoutineDescription { Description = "Torque sensor calibration" },
            new RoutineDescription { Description = "System diagnostics" },
            new RoutineDescription { Description = "VIN verification" }
        };
    }

    /// <summary>
    /// Builds 50 parts whose Ids run from "0" to "49" in order. Names and HasManual come from a
    /// Random created on each call, so they differ between calls while the Ids stay the same.
    /// </summary>
    public List<PartServerModel> GetFakePartServerModels()
    {
        var random = new Random();
        var result = new List<PartServerModel>();

        for (int i = 0; i < 50; i++)
        {
            // The upper bound of Next is exclusive, so number ranges from 100000 to 999998 and
            // always has six digits.
            int number = random.Next(100000, 999999);
            // 'A' plus Next(26) gives one letter from A to Z. Three are drawn: for example, X, Q
            // and B form XQB.
            string letters = new string(Enumerable.Range(0, 3)
                .Select(_ => (char)('A' + random.Next(26)))
                .ToArray());

            // With letters XQB and number 123456, Name becomes "EDXQB 54123456": the two fixed
            // letters, the three drawn ones, a space, then 54 and the six digits, 14 characters in
            // all. NextDouble returns a value in [0, 1), so HasManual is true for about half the
            // parts.
            result.Add(new PartServerModel
            {
                Id = i.ToString(),
                Name = $"ED{letters} 54{number}",
                HasManual = random.NextDouble() > 0.5
            });
        }

        // Parts are returned in creation order, so each entry's index equals the numeric value of
        // its Id.
        return result;
    }

    /// <summary>
    /// Returns three sample products. They share Model, Description, PowerInput, Connectivity,
    /// Weight, Dimensions, ImageBrand, AvailableRoutines and an OldPrice of 1899. They differ in
    /// Name, TechnicalDescription, ImageUrl, Quantity and Price.
    /// </summary>
    public List<QuantumProductModel> GetFakeQuantumProducts()
    {
        return new List<QuantumProductModel>
        {
            new QuantumProductModel
            {
                // Only this product sets HasFreeSubscriptions, so the other two keep the model's
                // default. Its Price of 1499 against the OldPrice of 1899 is a reduction of 400,
                // about 21 percent.
                Name = "EldeTra Pro X200",
                HasFreeSubscriptions = true,
                ImageBrand = "two_brands",
                OldPrice = 1899,
                ShopSubscriptions = new List<ShopSubscription>()
                {
                    new ShopSubscription
                    {
                        // Each product carries two subscription entries with identical name,
                        // description, three-month length and image value, so a list built from
                        // them shows the same entry twice. The name string ends with a trailing
                        // space.
                        Name = "Calibration (Jaguar) ",
                        Description = "All models after 2009",
                        Months = 3,
                        Image = "sub_logo"
                    },
                    new ShopSubscription
                    {
                        Name = "Calibration (Jaguar) ",
                        Description = "All models after 2009",
                        Months = 3,
                        Image = "sub_logo"
                    }
                },
                AvailableRoutines = new List<string>
                {
                    "Steering angle sensor calibration",
                    "System voltage monitoring",
                    "VIN reading and verification",
                    "PWM signal analysis"
                },
                TechnicalDescription = "Drive  ·  Firmware: v0.4",
                ImageUrl = "drive_x200_image_url",
                Description =
                    "The EldeTra Pro X200 is a state-of-the-art diagnostic tool designed to streamline steering system calibration and diagnosis across modern vehicle platforms. Featuring advanced sensor technology and intuitive software, it delivers professional-grade accuracy.",
                Model = "EldeTra Pro X200",
                PowerInput = "12V DC / 110-240V AC adapter",
                Connectivity = "Bluetooth 5.0, Wi-Fi, USB-C",
                Weight = "2.8 lbs (1.27 kg)",
                Dimensions = "10.2\" x 6.5\" x 1.8\"",
                Quantity = 1,
                Price = 1499
            },

            new QuantumProductModel
            {
                Name = "Quantum Power",
                ShopSubscriptions = new List<ShopSubscription>()
                {
                    new ShopSubscription
                    {
                        // These are the same two subscriptions as the first product's. This
                        // product's Price, 199, is 1700 below its OldPrice, the largest gap of the
                        // three.
                        Name = "Calibration (Jaguar) ",
                        Description = "All models after 2009",
                        Months = 3,
                        Image = "sub_logo"
                    },
                    new ShopSubscription
                    {
                        Name = "Calibration (Jaguar) ",
                        Description = "All models after 2009",
                        Months = 3,
                        Image = "sub_logo"
                    }
                },
                OldPrice = 1899,
                ImageBrand = "two_brands",
                AvailableRoutines = new List<string>
                {
                    "Steering angle sensor calibration",
                    "System voltage monitoring",
                    "VIN reading and verification",
                    "PWM signal analysis"
                },
                TechnicalDescription = "Power supply  ·  12V DC / 110-240V AC",
                ImageUrl = "power_supply_image_url",
                Description =
                    "The EldeTra Pro X200 is a state-of-the-art diagnostic tool designed to streamline steering system calibration and diagnosis across modern vehicle platforms. Featuring advanced sensor technology and intuitive software, it delivers professional-grade accuracy.",
                Model = "EldeTra Pro X200",
                PowerInput = "12V DC / 110-240V AC adapter",
                Connectivity = "Bluetooth 5.0, Wi-Fi, USB-C",
                Weight = "2.8 lbs (1.27 kg)",
                Dimensions = "10.2\" x 6.5\" x 1.8\"",
                Quantity = 1,
                Price = 199
            },

            new QuantumProductModel
            {
                Name = "Quantum Power New",
                ImageBrand = "two_brands",
                ShopSubscriptions = new List<ShopSubscription>()
                {
                    new ShopSubscription
                    {
                        // The subscriptions repeat once more. This is the only product with a
                        // Quantity above 1: 3 units at a Price of 399.
                        Name = "Calibration (Jaguar) ",
                        Description = "All models after 2009",
                        Months = 3,
                        Image = "sub_logo"
                    },
                    new ShopSubscription
                    {
                        Name = "Calibration (Jaguar) ",
                        Description = "All models after 2009",
                        Months = 3,
                        Image = "sub_logo"
                    }
                },
                OldPrice = 1899,
                AvailableRoutines = new List<string>
                {
                    "Steering angle sensor calibration",
                    "System voltage monitoring",
                    "VIN reading and verification",
                    "PWM signal analysis"
                },
                TechnicalDescription = "Power supply  ·  12V DC / 110-240V AC",
                ImageUrl = "power_supply_image_url",
                Description =
                    "The EldeTra Pro X200 is a state-of-the-art diagnostic tool designed to streamline steering system calibration and diagnosis across modern vehicle platforms. Featuring advanced sensor technology and intuitive software, it delivers professional-grade accuracy.",
                Model = "EldeTra Pro X200",
                PowerInput = "12V DC / 110-240V AC adapter",
                Connectivity = "Bluetooth 5.0, Wi-Fi, USB-C",
                Weight = "2.8 lbs (1.27 kg)",
                Dimensions = "10.2\" x 6.5\" x 1.8\"",
                Quantity = 3,
                Price = 399
            }
        };
    }

    /// <summary>
    /// Returns ten sample orders whose totals and item counts are literals. Nothing here derives
    /// TotalPrice from product prices or ItemsCount from a list, so the two fields need not agree
    /// with any product data. DaysLeft is 0 on three orders and between 3 and 24 on the rest.
    /// </summary>
    public List<OrderModel> GetFakeOrders()
    {
        return new List<OrderModel>
        {
            new OrderModel
            {
                // OrderId strings keep their leading #. Each Date is built from year, month and
                // day with no time part, and the orders are not listed in date order. The seventh
                // order sets no Date, so it keeps the model's default.
                OrderId = "#455325",
                Date = new DateTime(2024, 12, 12),
                ItemsCount = 2,
                TotalPrice = 1698,
                TrackingNumber = "DHL-4542-4245",
                DaysLeft = 24,
                PayerName = "Nora Whitfield",
                PayerEmail = "service_desk@workshop.example"
            },
            new OrderModel
            {
                OrderId = "#435212",
                Date = new DateTime(2024, 12, 8),
                ItemsCount = 1,
                TotalPrice = 198,
                TrackingNumber = "DHL-1234-5678",
                DaysLeft = 3,
                PayerName = "Anna Smith",
                PayerEmail = "anna_smith@example.com"
            },
            new OrderModel
            {
                OrderId = "#198744",
                Date = new DateTime(2024, 7, 12),
                ItemsCount = 1,
                TotalPrice = 1499,
                TrackingNumber = "UPS-1234-5678",
                DaysLeft = 0,
                PayerName = "John Doe",
                PayerEmail = "john_doe@example.com"
            },
            new OrderModel
            {
                OrderId = "#887644",
                Date = new DateTime(2024, 11, 20),
                ItemsCount = 3,
                TotalPrice = 2497,
                TrackingNumber = "FEDEX-9802-1982",
                DaysLeft = 5,
                PayerName = "George Miller",
                PayerEmail = "george_miller@example.com"
            },
            new OrderModel
            {
                OrderId = "#777411",
                Date = new DateTime(2024, 8, 15),
                ItemsCount = 2,
                TotalPrice = 1698,
                TrackingNumber = "UPS-7896-4562",
                DaysLeft = 0,
                PayerName = "Emily Brown",
                PayerEmail = "emily_brown@example.com"
            },
            new OrderModel
            {
                OrderId = "#555222",
                Date = new DateTime(2024, 10, 10),
                ItemsCount = 1,
                TotalPrice = 1200,
                TrackingNumber = "DHL-9999-0000",
                DaysLeft = 15,
                PayerName = "Carlos Ramirez",
                PayerEmail = "carlos_ramirez@example.com"
            },
            new OrderModel
            {
                OrderId = "#444333",
                ItemsCount = 2,
                TotalPrice = 1900,
                TrackingNumber = "FEDEX-1122-3344",
                DaysLeft = 10,
                PayerName = "Francesca Rossi",
                PayerEmail = "francesca_rossi@example.com"
            },
            new OrderModel
            {
                OrderId = "#999888",
                Date = new DateTime(2024, 9, 15),
                ItemsCount = 4,
                TotalPrice = 3496,
                TrackingNumber = "UPS-4455-6677",
                DaysLeft = 0,
                PayerName = "Michael Johnson",
                PayerEmail = "michael_johnson@example.com"
            },
            new OrderModel
            {
                OrderId = "#333777",
                Date = new DateTime(2024, 10, 22),
                ItemsCount = 1,
                TotalPrice = 999,
                TrackingNumber = "DHL-5678-9999",
                DaysLeft = 20,
                PayerName = "Jessica Lee",
                PayerEmail = "jessica_lee@example.com"
            },
            new OrderModel
            {
                OrderId = "#222444",
                Date = new DateTime(2024, 11, 30),
                ItemsCount = 3,
                TotalPrice = 2897,
                TrackingNumber = "FEDEX-8765-4321",
                DaysLeft = 12,
                PayerName = "Lucas Brown",
                PayerEmail = "lucas_brown@example.com"
            }
        };
    }

    /// <summary>
    /// Returns a new, empty collection on each call. ObservableCollection raises change
    /// notifications, so a bound view sees brands that a caller adds to it later.
    /// </summary>
    public ObservableCollection<Brand> GetFakeCarBrands()
    {
        return new ObservableCollection<Brand>();
    }

    /// <summary>
    /// Returns three top-up options, all in eur. Only the first sets IsSelected to true, and the
    /// other two keep the model's default.
    /// </summary>
    public List<BalanceTopUpOptionModel> GetFakeBalanceTopUpOptions()
    {
        return new List<BalanceTopUpOptionModel>()
        {
            new BalanceTopUpOptionModel
            {
                // Worked unit prices: 49.00 / 100 = 0.49 per unit, 199.00 / 500 = 0.398 and 399.00
                // / 1000 = 0.399. Discount is a separate literal (0, 20, 20) that nothing computes
                // from these prices. The m suffix makes Price a decimal.
                Amount = 100,
                ProductId = "quants_100",
                Currency = "eur",
                Discount = 0,
                Price = 49.00m,
                IsSelected = true
            },
            new BalanceTopUpOptionModel
            {
                Amount = 500,
                ProductId = "quants_500",
                Currency = "eur",
                Discount = 20,
                Price = 199.00m
            },
            new BalanceTopUpOptionModel
            {
                Amount = 1000,
                ProductId = "quants_1000",
                Currency = "eur",
                Discount = 20,
                Price = 399.00m
            }
        };
    }


    /// <summary>
    /// Returns fourteen sample drives in four name groups: four named QD-642-42 in state New, three
    /// Station 1: Drive 2 and one Station 1: Drive 3 in ReadyToWork, and six Station 1: Drive 1 in
    /// Inactive. The Inactive drives are on version 0.3.10, and all the others are on 0.4.12.
    /// </summary>
    public List<DriveModel> GetFakeDrives()
    {
        // Names repeat, so Name alone does not identify one entry in this list. Only the two
        // Medium-signal entries set UpdateDate, and every Inactive entry has IsUpdateAvailable
        // true and Low signal.
        List<DriveModel> result = new List<DriveModel>()
        {
            new DriveModel { Name = "QD-642-42",
                Version = "0.4.12", 
                State = DeviceStatusState.New,
                Model = "EldeTra Pro X200", 
                IsUpdateAvailable = true, 
                SignalStrength = SignalStrength.Low},
            
            new DriveModel { Name = "QD-642-42",
                Version = "0.4.12",
                State = DeviceStatusState.New,
                Model = "EldeTra Pro X200", 
                IsUpdateAvailable = false,
                SignalStrength = SignalStrength.Medium,
                UpdateDate = "12.11.2024"},
            
             new DriveModel { Name = "QD-642-42",
                 Version = "0.4.12",
                 State = DeviceStatusState.New,
                 Model = "EldeTra Pro X200",
                 IsUpdateAvailable = false,
                 SignalStrength = SignalStrength.High},
             
              new DriveModel { Name = "QD-642-42",
                  Version = "0.4.12",
                  State = DeviceStatusState.New,
                  Model = "EldeTra Pro X200",
                  IsUpdateAvailable = false,
                 SignalStrength = SignalStrength.Low},
              
              new DriveModel { Name = "Station 1: Drive 2",
                  Version = "0.4.12",
                  State = DeviceStatusState.ReadyToWork,
                  Model = "EldeTra Pro X200", 
                  IsUpdateAvailable = true, 
                 SignalStrength = SignalStrength.Low},
               
               new DriveModel { Name = "Station 1: Drive 2", 
                   Version = "0.4.12", 
                   State = DeviceStatusState.ReadyToWork,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = false,
                   SignalStrength = SignalStrength.Medium,
                   UpdateDate = "12.11.2024"},
               
               new DriveModel { Name = "Station 1: Drive 2", 
                   Version = "0.4.12", 
                   State = DeviceStatusState.ReadyToWork,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = false,
                   SignalStrength = SignalStrength.High},
               
               new DriveModel { Name = "Station 1: Drive 3", 
                   Version = "0.4.12", 
                   State = DeviceStatusState.ReadyToWork,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = false,
                   SignalStrength = SignalStrength.Low},
               
               new DriveModel { Name = "Station 1: Drive 1", 
                   Version = "0.3.10",
                   State = DeviceStatusState.Inactive,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = true, 
                   SignalStrength = SignalStrength.Low},
               new DriveModel { Name = "Station 1: Drive 1", 
                   Version = "0.3.10", 
                   State = DeviceStatusState.Inactive,Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = true, 
                   SignalStrength = SignalStrength.Low},
               new DriveModel { Name = "Station 1: Drive 1", 
                   Version = "0.3.10",
                   State = DeviceStatusState.Inactive,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = true, 
                   SignalStrength = SignalStrength.Low},
               new DriveModel { Name = "Station 1: Drive 1", 
                   Version = "0.3.10",
                   State = DeviceStatusState.Inactive,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = true, 
                   SignalStrength = SignalStrength.Low},
               new DriveModel { Name = "Station 1: Drive 1",
                   Version = "0.3.10", 
                   State = DeviceStatusState.Inactive,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = true, 
                   SignalStrength = SignalStrength.Low},
               new DriveModel { Name = "Station 1: Drive 1",
                   Version = "0.3.10",  
                   State = DeviceStatusState.Inactive,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = true, 
                   SignalStrength = SignalStrength.Low},
               new DriveModel { Name = "Station 1: Drive 1",
                   Version = "0.3.10",
                   State = DeviceStatusState.Inactive,
                   Model = "EldeTra Pro X200", 
                   IsUpdateAvailable = true, 
                   SignalStrength = SignalStrength.Low}
        };

        return result;
    }

    /// <summary>
    /// Returns a new empty list on each call and creates no part models.
    /// </summary>
    public List<PartModel> GetFakePartModels()
    {
        List<PartModel> result = new List<PartModel>();

        return result;
    }

}
