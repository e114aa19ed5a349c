/*
 * Asynchronous contracts for reading text line by line and writing strings, so callers can stream
 * text through any implementation.
 */
using System.Threading.Tasks;

namespace DTTextEdit
{
    public interface IStreamReader
    {
        bool IsEnd();
        Task<string> ReadLineAsync();
    }

    public interface IStreamWriter
    {
        Task WriteAsync(string str);
        string NewLine { get; set; }
    }
}
