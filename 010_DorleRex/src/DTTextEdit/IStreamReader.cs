/*
 * Line reader contract: asynchronous ReadLineAsync plus IsEnd to check for end of input.
 */
using System.Threading.Tasks;

namespace DorleRex.DTTextEdit
{
    public interface IStreamReader
    {
        Task<string> ReadLineAsync();
        bool IsEnd();
    }
}
