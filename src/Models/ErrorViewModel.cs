/*
 * Carries a request identifier for the error page; ShowRequestId is false when it is null or
 * empty.
 */
namespace LEA.Models
{
    public class ErrorViewModel
    {
        public string? RequestId { get; set; }

        public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
    }
}
