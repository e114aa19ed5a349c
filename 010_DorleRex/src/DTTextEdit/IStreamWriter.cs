/*
 * Writer contract: asynchronous WriteAsync of strings plus a settable NewLine string.
 */
using System;
using System.Threading.Tasks;

namespace DorleRex.DTTextEdit
{
    public interface IStreamWriter
    {
        Task WriteAsync(string str);

        String NewLine { get; set; }
    }
}
