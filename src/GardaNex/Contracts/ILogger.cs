/*
 * Declares a logging contract that takes one message string per Log call.
 */
namespace GardaNex.Contracts
{
    public interface ILogger
    {
        void Log(string message);
    }
}
