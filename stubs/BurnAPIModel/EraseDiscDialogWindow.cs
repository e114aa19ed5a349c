// Stand-in for the burn engine's erase dialog (Ellemex.Framework.Burn.UI): pick a recorder, erase
// its disc through the context's erase action, and show the progress.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.UI
{
    public class EraseDiscDialogWindow : Window
    {
        public EraseDiscDialogWindow(BurnEngine engine, BurnContext context)
        {
            var devices = new ComboBox { ItemsSource = engine.OpticalDevicesViewFactory(BurnEngine.DevicesFilterMode.RecordersOnly, false), DisplayMemberPath = "UniqueMountID" };
            var progress = new ProgressBar { Minimum = 0, Maximum = 1, Height = 16 };
            progress.SetBinding(ProgressBar.ValueProperty, new Binding("EraseProgress") { Source = context });
            var erase = new Button { Content = "Erase" };
            erase.Click += (s, e) =>
            {
                context.TargetDevice = devices.SelectedItem as OpticalDevice;
                erase.IsEnabled = !context.Actions.Erase.Execute();
            };
            context.ActionFinished += (s, e) => Dispatcher.BeginInvoke((System.Action)Close);
            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(devices);
            panel.Children.Add(progress);
            panel.Children.Add(erase);
            Content = panel;
            SizeToContent = SizeToContent.WidthAndHeight;
        }
    }
}
