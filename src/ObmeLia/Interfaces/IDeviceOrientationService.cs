using ObmeLia.Enums;

namespace ObmeLia.Interfaces
{
    public interface IDeviceOrientationService
    {
        /// <summary>
        /// Свойство возвращает текущее состояние ориентации
        /// </summary>
        DeviceOrientations CurrentOrientation { get; }

        /// <summary>
        /// Блокировка текущей ориентации устройства (кроме Undefined)
        /// </summary>
        void LockOrientation();

        /// <summary>
        /// Блокировка ориентации устройства (кроме Undefined)
        /// </summary>
        /// <param name="orientation">Состояние ориентации</param>
        void LockOrientation(DeviceOrientations orientation);

        /// <summary>
        /// Снятие блокировки
        /// </summary>
        void UnlockOrientation();


        /// <summary>
        /// Разрешить ориентацию во всех режимах альбома
        /// </summary>
        void AllowLandscapeOrientations();
    }
}
