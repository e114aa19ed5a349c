using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Xunit;

namespace Prism.Tests
{
    public class RegionNavigationTests
    {
        private class View : INavigationAware
        {
            public readonly List<string> Calls = new List<string>();
            public bool Accepts = true;

            public void OnNavigatedTo(NavigationContext navigationContext)
            {
                Calls.Add("to " + navigationContext.Parameters["x"]);
            }

            public bool IsNavigationTarget(NavigationContext navigationContext)
            {
                return Accepts;
            }

            public void OnNavigatedFrom(NavigationContext navigationContext)
            {
                Calls.Add("from");
            }
        }

        private class OtherView : View
        {
        }

        [Fact]
        public void NavigationByNameActivatesTheViewAndTellsBothViews()
        {
            var manager = new RegionManager();
            manager.Regions.Add(new Region("MainRegion"));
            var home = new View();
            var other = new OtherView();
            manager.Regions["MainRegion"].Add(home, "HomeView");
            manager.Regions["MainRegion"].Add(other);
            NavigationResult result = null;

            manager.RequestNavigate("MainRegion", new Uri("HomeView?x=1", UriKind.Relative), r => result = r);
            manager.RequestNavigate("MainRegion", "OtherView");

            Assert.True(result.Result);
            Assert.Equal(new object[] { other }, manager.Regions["MainRegion"].ActiveViews);
            Assert.Equal(new[] { "to 1", "from" }, home.Calls);
            Assert.Equal(new[] { "to " }, other.Calls);
        }

        [Fact]
        public void JournalGoesBackToTheEarlierView()
        {
            var region = new Region("MainRegion");
            var first = new View();
            var second = new View();
            region.Add(first, "First");
            region.Add(second, "Second");
            region.RequestNavigate(new Uri("First", UriKind.Relative), r => { });
            region.RequestNavigate(new Uri("Second", UriKind.Relative), r => { });

            region.NavigationService.Journal.GoBack();

            Assert.Equal(new object[] { first }, region.ActiveViews);
            Assert.False(region.NavigationService.Journal.CanGoBack);
            Assert.True(region.NavigationService.Journal.CanGoForward);
        }

        [Fact]
        public void UnknownRegionOrRefusingViewFails()
        {
            var manager = new RegionManager();
            var region = new Region("MainRegion");
            manager.Regions.Add(region);
            region.Add(new View { Accepts = false }, "HomeView");
            ServiceLocator.SetLocatorProvider(() => { throw new ActivationException("none", null); });
            NavigationResult missingRegion = null, refused = null;

            manager.RequestNavigate("NoRegion", new Uri("HomeView", UriKind.Relative), r => missingRegion = r);
            manager.RequestNavigate("MainRegion", new Uri("HomeView", UriKind.Relative), r => refused = r);

            Assert.False(missingRegion.Result);
            Assert.False(refused.Result);
            Assert.Empty(region.ActiveViews);
        }

        [Fact]
        public void ViewRegisteredBeforeItsRegionIsAddedWithTheRegion()
        {
            var manager = new RegionManager();
            var view = new View();
            manager.RegisterViewWithRegion("HomeActionRegion", () => view);

            manager.Regions.Add(new Region("HomeActionRegion"));

            Assert.Equal(new object[] { view }, manager.Regions["HomeActionRegion"].Views);
        }
    }
}
