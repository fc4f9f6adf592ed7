using ObmeLia.API.Responses;
using ObmeLia.Models;

namespace ObmeLia.Interfaces
{
    /// <summary>
    /// GetAllRoutinesAsync reports which source served the routines: server, file, cache or none. A
    /// null collection in its result means the server fetch failed, so callers must check data for
    /// null as well as the strategy.
    /// </summary>
    public interface IDataManager
    {
        /// <summary>
        /// The signature does not say whether the input list is changed in place. Callers that need
        /// the filled routines should read the returned list.
        /// </summary>
        List<RoutineModel> FillAllowedParams(List<RoutineModel> routines);

        /// <summary>
        /// Получить рутины с сервера
        /// </summary>
        /// <returns></returns>
        Task GetFreshAllRoutinesAsync();

        /// <summary>
        /// Проверить если есть инет у пользователя
        /// </summary>
        /// <returns></returns>
        bool IsInternetAvailable();

        /// <summary>
        /// Событие звонит когда изменилось состояние инета у юзера
        /// </summary>
        event Action<bool> InternetStateChanged;

        #region My Drive
        /// <summary>
        /// Получить список стран
        /// </summary>
        /// <returns></returns>
        Task<List<Country?>> GetCountriesAsync();

        /// <summary>
        /// Получить список языков
        /// </summary>
        /// <returns></returns>
        Task<List<Language?>> GetLanguagesAsync();

        /// <summary>
        /// These three are read-only and nullable here. The interface gives callers no way to load
        /// them, so every reader must handle null.
        /// </summary>
        BrandsResponse? Brands { get; }
        PartModelsResponse? PartModels { get; }
        PartNumbersResponse? PartNumbers { get; }

        /// <summary>
        /// Инициализация датаМенеджера
        /// </summary>
        /// <returns></returns>
        Task InitializeAsync();

        /// <summary>
        /// Сеттер конфигурации в датаМанагер
        /// </summary>
        /// <param name="configuration"></param>
        void SetConfiguration(ConfigurationModel configuration);

        /// <summary>
        /// Получить PartModel по его имени
        /// </summary>
        /// <param name="partModelName"></param>
        /// <returns></returns>
        PartModel? GetPartModelByName(string partModelName);

        /// <summary>
        /// Получение всех рутин: с сервера, с даты файла, из кэша
        /// </summary>
        /// <returns>
        /// strategy => Сервер, Файл, Кэш, Данные отсутствуют
        /// data => коллекция рутин
        /// Если коллекция нул - значит на сервер не удалось получить данные
        /// </returns>
        Task<UIResponse<IList<RoutineModel>?>> GetAllRoutinesAsync();       

        /// <summary>
        /// Получить PartModel по его id
        /// </summary>
        /// <param name="partModelId"></param>
        /// <returns></returns>
        PartModel? GetPartModelByID(string partModelId);

        /// <summary>
        /// Получить заказ по ид
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<ServerOrder?> GetServerOrderByID(string id);

        /// <summary>
        /// Обработать глобальные ошибки
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        Task HandleGeneralErrorsAsync(Exception ex);

        /// <summary>
        /// Очистить кэши, и программу к состоянию, когда юзер впервые запустил ее
        /// </summary>
        /// <returns></returns>
        Task ClearAllDataAsync();
        #endregion
    }
}
