using System;

namespace Ellemex.Recode.Helper.JobProcessing
{
    public class RecodeJobStack
    {
    }
}
