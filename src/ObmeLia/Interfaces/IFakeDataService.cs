/*
 * Contract returning sample collections of one model type per method, such as parts, orders, car
 * brands, drives, products and routine descriptions.
 */
using ObmeLia.Models;
using System.Collections.ObjectModel;

namespace ObmeLia.Interfaces
{
    public interface IFakeDataService
    {
        public List<PartServerModel> GetFakePartServerModels();
        public List<OrderModel> GetFakeOrders();
        /// <summary>
        /// Unlike the others, returns an ObservableCollection rather than a List.
        /// </summary>
        public ObservableCollection<Brand> GetFakeCarBrands();

        public List<DriveModel> GetFakeDrives();

        public List<PartModel> GetFakePartModels();

        public List<QuantumProductModel> GetFakeQuantumProducts();

        public List<BalanceTopUpOptionModel> GetFakeBalanceTopUpOptions();

        public List<RoutineDescription> GetFakeRoutineDescriptions();
    }
}
