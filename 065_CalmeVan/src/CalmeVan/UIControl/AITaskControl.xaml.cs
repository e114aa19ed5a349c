/*
 * Shows one UIAITask with a check state that is kept on the task itself. Setting IsChecked writes
 * the new value onto the bound task's IsChecked, then raises OnUIAITaskSelected with that task, so
 * listeners hear about both checking and unchecking. HasMulitpleTask is a plain bool property that
 * defaults to true.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace CalmeVan.UIControl
{
    /// <summary>
    /// Interaction logic for AITaskControl.xaml
    /// </summary>
    public partial class AITaskControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty HasMulitpleTaskProperty = DependencyProperty.Register("HasMulitpleTask", typeof(bool), typeof(AITaskControl), new PropertyMetadata(true));
        public bool HasMulitpleTask
        {
            get { return (bool)GetValue(HasMulitpleTaskProperty); }
            set { SetValue(HasMulitpleTaskProperty, value); }
        }
        
        public static readonly DependencyProperty TaskProperty = DependencyProperty.Register("Task", typeof(CalmeVan.Models.UIAITask), typeof(AITaskControl), new PropertyMetadata(Task_Changed));
        public CalmeVan.Models.UIAITask Task
        {
            get { return (CalmeVan.Models.UIAITask)GetValue(TaskProperty); }
            set { SetValue(TaskProperty, value); }
        }
        
        /// <summary>
        /// Defaults to false, and every change of value runs Checked_Changed, which writes the
        /// value through to the task.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(AITaskControl), new PropertyMetadata(false, Checked_Changed));
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Carries the task whose check state has just changed.
        /// </summary>
        public class AITaskSelectedEventArgs
        {
            public CalmeVan.Models.UIAITask Task { get; set; }
            public AITaskSelectedEventArgs(CalmeVan.Models.UIAITask task)
            {
                Task = task;
            }
        }
        /// <summary>
        /// Raised on both checking and unchecking, not only on selection, with this control as the
        /// sender.
        /// </summary>
        public event EventHandler<AITaskSelectedEventArgs> OnUIAITaskSelected;


        public AITaskControl()
        {
            InitializeComponent();
        }
        private static void Task_Changed(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
        }
        private static void Checked_Changed(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            AITaskControl ctrl = source as AITaskControl;
            // With no task bound, the new value stays on the control only and no event is raised.
            if (ctrl == null || ctrl.Task == null) return;
            // The task is updated before the event fires, so handlers read the new state from it.
            ctrl.Task.IsChecked = (bool)e.NewValue;
            if (ctrl.OnUIAITaskSelected != null)
                ctrl.OnUIAITaskSelected(ctrl, new AITaskSelectedEventArgs(ctrl.Task));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises one PropertyChanged for each name passed. Copying the handler to a local keeps an
        /// unsubscribe between the null check and the call from nulling it.
        /// </summary>
        private void OnPropertyChanged(params string[] properties)
        {
            var handler = PropertyChanged;
            if (handler != null)
                foreach (var property in properties)
                    handler(this, new PropertyChangedEventArgs(property));
        }

    }
}
