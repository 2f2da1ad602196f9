/*
 * Holds one message string; the constructor leaves Message null.
 */
namespace LanleRa
{
    public class ErrorMessage
    {
        public string Message { get; set; }
        public ErrorMessage()
        {
        }
    }
}
