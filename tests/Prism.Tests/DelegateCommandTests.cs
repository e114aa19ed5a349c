using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Xunit;

namespace Prism.Tests
{
    public class DelegateCommandTests
    {
        [Fact]
        public void TypedCommandPassesItsParameterToCanExecuteAndExecute()
        {
            var executed = new List<string>();
            ICommand command = new DelegateCommand<string>(executed.Add, s => s == "yes");

            Assert.True(command.CanExecute("yes"));
            Assert.False(command.CanExecute("no"));
            command.Execute("yes");

            Assert.Equal(new[] { "yes" }, executed);
        }

        [Fact]
        public void RaiseCanExecuteChangedNotifiesBoundControlsAndCompositeFollows()
        {
            bool enabled = false;
            var command = new DelegateCommand(() => { }, () => enabled);
            var composite = new CompositeCommand();
            composite.RegisterCommand(command);
            int changes = 0;
            composite.CanExecuteChanged += (s, e) => changes++;

            Assert.False(composite.CanExecute(null));
            enabled = true;
            command.RaiseCanExecuteChanged();

            Assert.Equal(1, changes);
            Assert.True(composite.CanExecute(null));
        }
    }
}
