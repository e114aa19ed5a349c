/*
 * Declares a Prism event whose payload is any object, left for subscribers to interpret.
 */
namespace BackItUp.Infrastructure.Events
{
    using Microsoft.Practices.Prism.Events;

    public class VerifyAccountEvent : CompositePresentationEvent<object> { }
}
