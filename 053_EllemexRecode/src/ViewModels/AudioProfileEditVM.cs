using System;

namespace Ellemex.Recode.ViewModels
{
    public class AudioProfileEditVM
    {
    }
}
