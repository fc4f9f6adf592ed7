using System;

namespace ObmeLia.Helpers;

/// <summary>
/// Формирует сообщения об ошибке для пользователя и для разработчика.
/// </summary>
public static class ExceptionHandler
{
    /// <summary>
    /// Возвращает сообщение для показа пользователю и подробное сообщение для разработчика.
    /// </summary>
    public static (string userMessage, string developerMessage) Handle(System.Exception ex, string contextInfo)
    {
        var userMessage = $"Произошла ошибка в процессе: {contextInfo}. Пожалуйста, повторите попытку.";
        var developerMessage = $"Ошибка: {ex.Message}. Контекст: {contextInfo}. Стек вызовов: {ex.StackTrace}";
        return (userMessage, developerMessage);
    }
}
