/*
 * Converts between the app's in-memory models and their counterparts in
 * ObmeLia.Models.RealmModels, with one ToRealm and one ToUI extension method per type pair. Nested
 * objects and collections are mapped by calling the matching extension on each child, so one call
 * on a Package, DeviceKit, DriveModel or ConfigurationModel builds the whole object graph beneath
 * it. The class holds no state, and each call returns newly built objects. When writing, null
 * collections on the app side are skipped; when reading, most null collections become empty lists.
 * Enums are stored as ints and routine UI configurations as a JSON string.
 */
using System.Collections.ObjectModel;
using System.Text.Json;
using ObmeLia.API.Requests;
using ObmeLia.Models;
using ObmeLia.Models.RealmModels;

namespace ObmeLia.Helpers {
    public static class ConfigurationModelMapper {

        /// <summary>
        /// Copies a subscription field by field; the reverse mapper below copies the same six
        /// fields, so both must change together for a round trip to keep every value.
        /// </summary>
        public static SubscriptionRealm ToRealm(this Subscription model) {
            return new SubscriptionRealm {
                Id = model.Id,
                PackageId = model.PackageId,
                Status = model.Status,
                CreatedAt = model.CreatedAt,
                Platform = model.Platform,
                PlanId = model.PlanId
            };
        }

        public static StripePlan ToUI(this StripePlanRealm realm) {
            // An extension method can be called on a null reference, so this check raises an
            // ArgumentNullException naming the parameter instead of failing on the first property
            // read.
            if (realm is null)
                throw new ArgumentNullException(nameof(realm), "Realm object is null.");

            return new StripePlan {
                Id = realm.Id,
                Price = realm.Price,
                Currency = realm.Currency,
                AdTag = realm.AdTag,
                Name = realm.Name,
                RecurringInterval = realm.RecurringInterval,
                RecurringIntervalCount = realm.RecurringIntervalCount
            };
        }

        public static Subscription ToUI(this SubscriptionRealm realm) {
            return new Subscription {
                Id = realm.Id,
                PackageId = realm.PackageId,
                Status = realm.Status,
                CreatedAt = realm.CreatedAt,
                Platform = realm.Platform,
                PlanId = realm.PlanId
            };
        }

        /// <summary>
        /// Only the device and the part list are mapped; the device goes through its own mapper,
        /// and a null device stays null.
        /// </summary>
        public static ConfigurationModelRealm ToRealm(this ConfigurationModel model) {
            var realm = new ConfigurationModelRealm {
                Device = model.Device?.ToRealm()
            };

            // A null PartModels list is skipped, so the realm keeps whatever collection its
            // constructor created. Each part is appended in order through PartModel.ToRealm.
            if (model.PartModels != null) {
                foreach (var part in model.PartModels) {
                    realm.PartModels.Add(part.ToRealm());
                }
            }

            return realm;
        }

        public static ConfigurationModel ToUI(this ConfigurationModelRealm realm) {
            var model = new ConfigurationModel {
                Device = realm.Device?.ToUI()
            };

            // A null realm collection becomes an empty list, so callers can enumerate PartModels
            // without a null check; for example, 0 stored parts and a null collection give the
            // same result.
            model.PartModels = realm.PartModels?.Select(p => p.ToUI()).ToList() ?? new List<PartModel>();
            return model;
        }

        /// <summary>
        /// Copies every drive field. SignalStrength and State are cast to int for storage, and ToUI
        /// casts them back, so stored numbers depend on the enums' underlying values. The nested
        /// ConfigurationModel is mapped only when present.
        /// </summary>
        public static DriveModelRealm ToRealm(this DriveModel model) {
            var realm = new DriveModelRealm {
                Id = model.Id,
                ModelId = model.ModelId,
                Name = model.Name,
                Model = model.Model,
                Version = model.Version,
                IconAsBase64 = model.IconAsBase64,
                LastKnownVersion = model.LastKnownVersion,
                NewerFirmware = model.NewerFirmware,
                NewerFirmwareDescription = model.NewerFirmwareDescription,
                IsUpdateAvailable = model.IsUpdateAvailable,
                IsWorkFWState = model.IsWorkFWState,
                AreFlexesBroken = model.AreFlexesBroken,
                SignalStrength = (int)model.SignalStrength,
                ConfigurationModel = model.ConfigurationModel?.ToRealm(),
                State = (int)model.State,
                UpdateDate = model.UpdateDate
            };
            return realm;
        }

        public static BrandModelRealm ToRealm(this BrandModel model) {
            return new BrandModelRealm {
                Id = model.Id,
                Name = model.Name,
                Description = model.Description,
                HasManual = model.HasManual,
                PartModelId = model.PartModelId
            };
        }

        public static BrandModel ToUI(this BrandModelRealm realm) {
            return new BrandModel {
                Id = realm.Id,
                Name = realm.Name,
                Description = realm.Description,
                HasManual = realm.HasManual,
                PartModelId = realm.PartModelId
            };
        }

        /// <summary>
        /// Brand models are mapped one by one through BrandModel.ToRealm, and a null Models list is
        /// skipped.
        /// </summary>
        public static BrandRealm ToRealm(this Brand model) {
            var realm = new BrandRealm {
                Id = model.Id,
                Name = model.Name,
                Icon = model.Icon
            };

            if (model.Models != null) {
                foreach (var brandModel in model.Models) {
                    realm.Models.Add(brandModel.ToRealm());
                }
            }

            return realm;
        }

        /// <summary>
        /// Reverses Brand.ToRealm; an icon, name and id copy straight across.
        /// </summary>
        public static Brand ToUI(this BrandRealm realm) {
            var brand = new Brand {
                Id = realm.Id,
                Name = realm.Name,
                Icon = realm.Icon
            };

            // Safely handle null Models list
            brand.Models = realm.Models?.Select(m => m.ToUI()).ToList() ?? new List<BrandModel>();
            return brand;
        }

        /// <summary>
        /// Google plans keep only Id, Name and AdTag. ToUI below returns the same three fields.
        /// </summary>
        public static GooglePlanRealm ToRealm(this GooglePlan model) {
            return new GooglePlanRealm {
                Id = model.Id,
                Name = model.Name,
                AdTag = model.AdTag
            };
        }

        public static StripePlanRealm ToRealm(this StripePlan model) {
            var realm = new StripePlanRealm {
                Id = model.Id,
                Price = model.Price,
                Currency = model.Currency,
                AdTag = model.AdTag,
                Name = model.Name,
                RecurringInterval = model.RecurringInterval,
                RecurringIntervalCount = model.RecurringIntervalCount
            };

            return realm;
        }

        /// <summary>
        /// Null handling differs by collection: a null Subscription, StripePlans or GooglePlans
        /// gives null through the null-conditional operator, while Descriptions, ApplePlans,
        /// RelatedCarModels and Routines are enumerated directly. A null element in ApplePlans
        /// reaches ApplePlan.ToUI and raises its ArgumentNullException.
        /// </summary>
        public static Package ToUI(this PackageRealm realm) {
            var package = new Package {
                Id = realm.Id,
                Name = realm.Name,
                FullDescriptionLink = realm.FullDescriptionLink,
                GoogleProductId = realm.GoogleProductId,
                Image = realm.Image,
                IsFree = realm.IsFree,
                Subscription = realm.Subscription?.ToUI(),

                Descriptions = realm.Descriptions.ToList(),

                ApplePlans = realm.ApplePlans.Select(ap => ap.ToUI()).ToList(),

                RelatedCarModels = realm.RelatedCarModels.ToList(),
                Routines = realm.Routines.ToList(),
                StripePlans = realm.StripePlans?.Select(sp => sp.ToUI()).ToList(),
                GooglePlans = realm.GooglePlans?.Select(gp => gp.ToUI()).ToList()
            };
            return package;
        }

        /// <summary>
        /// Uses the same null guard as the Stripe plan mapper, then copies only Id and AdTag.
        /// </summary>
        public static ApplePlan ToUI(this ApplePlanRealm realm) {
            if (realm is null)
                throw new ArgumentNullException(nameof(realm), "Realm object is null.");

            return new ApplePlan {
                Id = realm.Id,
                AdTag = realm.AdTag
            };
        }

        public static GooglePlan ToUI(this GooglePlanRealm realm) {
            if (realm is null)
                throw new ArgumentNullException(nameof(realm), "Realm object is null.");

            return new GooglePlan {
                Id = realm.Id,
                Name = realm.Name,
                AdTag = realm.AdTag
            };
        }

        /// <summary>
        /// Scalar fields and the subscription are set in the initializer. Each collection is then
        /// copied element by element into the realm object's own collections, and any collection
        /// that is null on the model is skipped.
        /// </summary>
        public static PackageRealm ToRealm(this Package model) {
            var realm = new PackageRealm {
                Id = model.Id,
                Name = model.Name,
                GoogleProductId = model.GoogleProductId,
                FullDescriptionLink = model.FullDescriptionLink,
                Image = model.Image,
                IsFree = model.IsFree,
                Subscription = model.Subscription?.ToRealm()
            };

            if (model.Descriptions != null) {
                foreach (var desc in model.Descriptions) {
                    realm.Descriptions.Add(desc);
                }
            }

            // Apple plans are built inline from AdTag and Id instead of through an extension
            // method, so they carry exactly the two fields that ApplePlan.ToUI reads back.
            if (model.ApplePlans != null) {
                foreach (var ap in model.ApplePlans) {
                    realm.ApplePlans.Add(new ApplePlanRealm {
                        AdTag = ap.AdTag,
                        Id = ap.Id
                    });
                }
            }

            // Car models and routines are added as they are, without per-item mapping.
            if (model.RelatedCarModels != null) {
                foreach (var car in model.RelatedCarModels) {
                    realm.RelatedCarModels.Add(car);
                }
            }

            if (model.Routines != null) {
                foreach (var routine in model.Routines) {
                    realm.Routines.Add(routine);
                }
            }

            if (model.StripePlans != null) {
                foreach (var sp in model.StripePlans) {
                    realm.StripePlans.Add(sp.ToRealm());
                }
            }

            if (model.GooglePlans != null) {
                foreach (var gp in model.GooglePlans) {
                    realm.GooglePlans.Add(gp.ToRealm());
                }
            }

            return realm;
        }

        /// <summary>
        /// Casts the stored ints back to Enums.SignalStrength and Enums.DeviceStatusState. A C#
        /// enum cast accepts any int, so an unknown stored number stays as an unnamed enum value
        /// instead of failing.
        /// </summary>
        public static DriveModel ToUI(this DriveModelRealm realm) {
            var model = new DriveModel {
                Id = realm.Id,
                ModelId = realm.ModelId,
                Name = realm.Name,
                Model = realm.Model,
                Version = realm.Version,
                IconAsBase64 = realm.IconAsBase64,
                LastKnownVersion = realm.LastKnownVersion,
                NewerFirmware = realm.NewerFirmware,
                NewerFirmwareDescription = realm.NewerFirmwareDescription,
                IsUpdateAvailable = realm.IsUpdateAvailable,
                IsWorkFWState = realm.IsWorkFWState,
                AreFlexesBroken = realm.AreFlexesBroken,
                SignalStrength = (Enums.SignalStrength)realm.SignalStrength,
                ConfigurationModel = realm.ConfigurationModel?.ToUI(),
                State = (Enums.DeviceStatusState)realm.State,
                UpdateDate = realm.UpdateDate
            };
            return model;
        }

        /// <summary>
        /// The four identity and firmware fields are always copied. The two optional fields below
        /// are written only when present.
        /// </summary>
        public static DeviceModelRealm ToRealm(this DeviceModel model) {
            var realm = new DeviceModelRealm {
                Id = model.Id,
                ModelId = model.ModelId,
                ModelName = model.ModelName,
                ModelIcon = model.ModelIcon,
                FirmwareVersion = model.FirmwareVersion
            };
            // IsFirmwareDeprecated is nullable here. Without a value, the realm object keeps its
            // existing default, so a missing flag is never written as an explicit value.
            if (model.IsFirmwareDeprecated.HasValue) {
                realm.IsFirmwareDeprecated = model.IsFirmwareDeprecated.Value; 
            }
            // A null minimum app version also leaves the realm field at its default.
            if (model.FirmwareMinAppVersion is not null)
                realm.FirmwareMinAppVersion = model.FirmwareMinAppVersion;
            return realm;
        }

        public static DeviceModel ToUI(this DeviceModelRealm realm) {
            return new DeviceModel {
                Id = realm.Id,
                ModelId = realm.ModelId,
                ModelName = realm.ModelName,
                ModelIcon = realm.ModelIcon,
                FirmwareVersion = realm.FirmwareVersion,
                IsFirmwareDeprecated = realm.IsFirmwareDeprecated,
                FirmwareMinAppVersion = realm.FirmwareMinAppVersion
            };
        }

        /// <summary>
        /// The server order is mapped only if present, and the property and image lists are skipped
        /// when null.
        /// </summary>
        public static DeviceKitRealm ToRealm(this DeviceKit model) {
            var realm = new DeviceKitRealm {
                Id = model.Id,
                Name = model.Name,
                Description = model.Description,
                Currency = model.Currency,
                ShortDescription = model.ShortDescription,
                Price = model.Price,
                OldPrice = model.OldPrice,
                ServerOrder = model.ServerOrder?.ToRealm()
            };
            if (model.Properties != null)
            {
                foreach (var prop in model.Properties)
                    realm.Properties.Add(prop.ToRealm());
            }

            if (model.Images != null)
            {
                foreach (var image in model.Images)
                    realm.Images.Add(image.ToRealm());
            }
            return realm;
        }

        /// <summary>
        /// The collections and the order are assigned after the initializer. A null Properties or
        /// Images collection becomes an empty list, and a null ServerOrder stays null.
        /// </summary>
        public static DeviceKit ToUI(this DeviceKitRealm realm) {
            var deviceKit = new DeviceKit {
                Id = realm.Id,
                Name = realm.Name,
                Description = realm.Description,
                Currency = realm.Currency,
                ShortDescription = realm.ShortDescription,
                Price = realm.Price,
                OldPrice = realm.OldPrice
            };
            deviceKit.Properties = realm.Properties?.Select(p => p.ToUI()).ToList() ?? new List<DeviceProperty>();
            deviceKit.Images = realm.Images?.Select(i => i.ToUI()).ToList() ?? new List<DeviceImage>();
            deviceKit.ServerOrder = realm.ServerOrder?.ToUI();
            return deviceKit;
        }

        public static DevicePropertyRealm ToRealm(this DeviceProperty model) {
            return new DevicePropertyRealm {
                Name = model.Name,
                Value = model.Value
            };
        }

        public static DeviceProperty ToUI(this DevicePropertyRealm realm) {
            return new DeviceProperty {
                Name = realm.Name,
                Value = realm.Value
            };
        }

        public static DeviceImageRealm ToRealm(this DeviceImage model) {
            return new DeviceImageRealm {
                Id = model.Id,
                Label = model.Label
            };
        }

        public static DeviceImage ToUI(this DeviceImageRealm realm) {
            return new DeviceImage {
                Id = realm.Id,
                Label = realm.Label
            };
        }

        public static ServerOrderRealm ToRealm(this ServerOrder model) {
            var realm = new ServerOrderRealm {
                Id = model.Id,
                Total = model.Total,
                Currency = model.Currency,
                Status = model.Status,
                DueDate = model.DueDate,
                CreatedAt = model.CreatedAt,
                ShippingStartedAt = model.ShippingStartedAt,
                PaidAt = model.PaidAt,
                CanceledAt = model.CanceledAt,
                CompletedAt = model.CompletedAt,
                ShippingAddress = model.ShippingAddress?.ToRealm(),
                Number = model.Number,
                InvoiceUrl = model.InvoiceUrl,
                TrackingNumber = model.TrackingNumber,
                TaxPercentage = model.TaxPercentage,
                TaxAmount = model.TaxAmount,
                ShippingAmount = model.ShippingAmount,
                DiscountPercentage = model.DiscountPercentage,
                DiscountAmount = model.DiscountAmount
            };
            // A null Items list is replaced by an empty one, so the loop adds nothing instead of
            // throwing.
            foreach (var item in model.Items ?? new List<OrderDeviceKit>())
                realm.Items.Add(item.ToRealm());
            return realm;
        }

        public static ServerOrder ToUI(this ServerOrderRealm realm) {
            var order = new ServerOrder {
                Id = realm.Id,
                Total = realm.Total,
                Currency = realm.Currency,
                Status = realm.Status,
                DueDate = realm.DueDate,
                CreatedAt = realm.CreatedAt,
                ShippingStartedAt = realm.ShippingStartedAt,
                PaidAt = realm.PaidAt,
                CanceledAt = realm.CanceledAt,
                CompletedAt = realm.CompletedAt,
                ShippingAddress = realm.ShippingAddress?.ToUI(),
                Number = realm.Number,
                InvoiceUrl = realm.InvoiceUrl,
                TrackingNumber = realm.TrackingNumber,
                TaxPercentage = realm.TaxPercentage,
                TaxAmount = realm.TaxAmount,
                ShippingAmount = realm.ShippingAmount,
                DiscountPercentage = realm.DiscountPercentage,
                DiscountAmount = realm.DiscountAmount
            };
            // Order items read back through OrderDeviceKit.ToUI, and a null collection becomes an
            // empty list.
            order.Items = realm.Items?.Select(p => p.ToUI()).ToList() ?? new List<OrderDeviceKit>();
            return order;
        }

        public static ShippingAddressRealm ToRealm(this ShippingAddress model) {
            return new ShippingAddressRealm {
                Country = model.Country,
                City = model.City,
                Address = model.Address,
                Zip = model.Zip
            };
        }

        public static ShippingAddress ToUI(this ShippingAddressRealm realm) {
            return new ShippingAddress {
                Country = realm.Country,
                City = realm.City,
                Address = realm.Address,
                Zip = realm.Zip
            };
        }

        /// <summary>
        /// An order line stores only the kit id, quantity and price, not the kit itself.
        /// </summary>
        public static OrderDeviceKitRealm ToRealm(this OrderDeviceKit model) {
            return new OrderDeviceKitRealm {
                DeviceKitId = model.DeviceKitId,
                Quantity = model.Quantity,
                Price = model.Price
            };
        }

        public static OrderDeviceKit ToUI(this OrderDeviceKitRealm realm) {
            return new OrderDeviceKit {
                DeviceKitId = realm.DeviceKitId,
                Quantity = realm.Quantity,
                Price = realm.Price
            };
        }

        /// <summary>
        /// UIConfigurations is stored as a JSON string made by System.Text.Json; a null collection
        /// is stored as null rather than as the text "null".
        /// </summary>
        public static RoutineModelRealm ToRealm(this RoutineModel model) {
            var realm = new RoutineModelRealm {
                RoutineId = model.RoutineId,
                Name = model.Name,
                Icon = model.Icon,
                RunButtonLabel = model.RunButtonLabel,
                ShortDescription = model.ShortDescription,
                Description = model.Description,
                IsAllowed = model.IsAllowed,
                UIConfigurations = model.UIConfigurations == null ? null : JsonSerializer.Serialize(model.UIConfigurations)
            };
            return realm;
        }

        /// <summary>
        /// A null or empty stored string gives a new empty collection; otherwise the JSON is read
        /// back into an ObservableCollection of RoutineConfiguration. For example, a null
        /// collection saved through ToRealm comes back empty, not null.
        /// </summary>
        public static RoutineModel ToUI(this RoutineModelRealm realm) {
            return new RoutineModel {
                RoutineId = realm.RoutineId,
                Name = realm.Name,
                Icon = realm.Icon,
                RunButtonLabel = realm.RunButtonLabel,
                ShortDescription = realm.ShortDescription,
                Description = realm.Description,
                IsAllowed = realm.IsAllowed,
                UIConfigurations = string.IsNullOrEmpty(realm.UIConfigurations) ? new() : JsonSerializer.Deserialize<ObservableCollection<RoutineConfiguration>>(realm.UIConfigurations)
            };
        }

        /// <summary>
        /// Only Name, BrandName and the routine list are stored; RoutinesUI is not written to the
        /// realm object.
        /// </summary>
        public static PartModelRealm ToRealm(this PartModel model) {
            var realm = new PartModelRealm {
                Name = model.Name,
                BrandName = model.BrandName,
            };
            if (model.Routines != null) {
                foreach (var routine in model.Routines) {
                    realm.Routines.Add(routine);
                }
            }
            return realm;
        }

        public static PartModel ToUI(this PartModelRealm realm) {
            var model = new PartModel {
                Name = realm.Name
            };
            // Routines come back as a list of strings, and a null collection gives an empty list.
            model.Routines = realm.Routines?.ToList() ?? new List<string>();
            model.BrandName = realm.BrandName;
            // RoutinesUI always starts empty after loading; this mapper never fills it.
            model.RoutinesUI = new List<RoutineModel>();
            return model;
        }
    }
}
