using System;

namespace Ellemex.Recode.Helper
{
    public class DevicePresenter
    {
    }
}
