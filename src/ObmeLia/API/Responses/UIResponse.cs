/*
 * Carries a success flag, typed data and an optional message.
 */
namespace ObmeLia.API.Responses;

public class UIResponse<T>
{
    public bool IsSuccess { get; set; }

    public T Data { get; set; }

    public string? Message { get; set; }
}
