/*
 * Display data for a view: a name, a description and an icon.
 */
using System.Windows;

namespace BackItUp.Infrastructure.Interface
{
    public interface IViewInfo
    {
        string ViewName { get; }

        string ViewDescripton { get; }

        System.Windows.Media.ImageSource Icon { get; }
    }
    }
