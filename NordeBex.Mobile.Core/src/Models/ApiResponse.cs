/*
 * Outcome of a wrapped API call; the generic form adds the payload, left at default on failure.
 */
namespace NordeBex.Mobile.Core.Models
{
    public class ApiResponse
    {
        public ApiResult Result { get; set; }
    }

    public class ApiResponse<T> : ApiResponse
    {
        public T Data { get; set; }
    }
}
