/*
 * Declares two delegate types in two namespaces: one passes an exception, and the other passes
 * HTTP server event arguments.
 */
using System;
using Microsoft.Practices.Prism.Events;

using MyCloud = BIUCore.UI.MyCloud;
using BIUCore.Models;

namespace BackItUp.Infrastructure
{
	public delegate void EventExceptionHappenedHandler(object sender, Exception e);
}

namespace BackItUp.Infrastructure.Events
{
	public delegate void HttpServerEventHander(object sender, HttpServerEventArgs args);
}
