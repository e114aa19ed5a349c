/*
 * Exposes a device view's current items and a replaceable action that selects them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Elnolin.ViewModels
{
    public interface IDeviceViewModel
    {
        IEnumerable CurrentItems { get; set; }
        Action SelectItemsAction { get; set; }
    }
}
