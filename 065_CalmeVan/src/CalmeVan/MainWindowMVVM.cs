/*
 * Plain data classes for filter entries and thumbnail list items, plus GenericCommand, which
 * adapts delegates to the WPF ICommand interface so each Thumbnail can carry its remove and open
 * actions.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;
using CalmeVan.Resources;
using CalmeVan.UIControl;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Contexts;

namespace CalmeVan
{
    #region Data Model
    public class Filter
    {
        public string Group { get; set; }
        public string Id { get; set; }
        public string FilterName { get; set; }
        public string ImageUri { get; set; }
    }
    /// <summary>
    /// One list entry: the decoded preview, the file path, and the commands its item template can
    /// bind to.
    /// </summary>
    public class Thumbnail
    {
        public BitmapImage BitmapImage { get; set; }
        public string FileName { get; set; }
        public ICommand RemoveItem { get; set; }
        public ICommand RemoveAll { get; set; }
        public ICommand Open { get; set; }
    }
    #endregion

    #region Command
    public class GenericCommand : ICommand
    {
        public GenericCommand(Action<object> action)
        {
            this.ExecuteCallback = action;
        }

        public GenericCommand()
        {
        }


        public Action<object> ExecuteCallback { get; set; }
        public Func<object, bool> CanExecuteCallback { get; set; }
        public bool CanExecute(object parameter)
        {
            // With no CanExecuteCallback set, the command can always execute.
            return this.CanExecuteCallback == null || this.CanExecuteCallback(parameter);
        }
        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute
        /// on its own input events and the command never raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged 
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
        public void Execute(object parameter)
        {
            // A command built with the parameterless constructor does nothing until
            // ExecuteCallback is assigned.
            if (this.ExecuteCallback != null)
            {
                this.ExecuteCallback(parameter);
            }
        }
    }
    #endregion
}
