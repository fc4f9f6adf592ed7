/*
 * Pairs a status code with typed data and a typed error.
 */
namespace ObmeLia.API.Responses;

public class Response<T, K>
{
    public int StatusCode { get; set; }

    public T Data { get; set; }

    public K Error { get; set; }
}
