/*
 * Base of a chain of handlers that pass one shared IHandlerContext along. HandleRequest runs this
 * handler's CanHandle and ProcessRequest, then forwards to the handler set by SetNext only while
 * context.Result reports success. Subclasses override the check and the work, and they use the two
 * result helpers to write context.Result.
 */
using CymeLix.NET.AI.Executer;
using CymeLix.NET.AI.Handler.Context;
using CymeLix.NET.NativeLayer;
using System;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.AI.Handler
{
    public abstract class Handler
    {
        public virtual bool IsCancelAvailable { get; protected set; } = true;

        protected Handler NextHandler { get; private set; }

        public void SetNext(Handler handler)
        {
            NextHandler = handler;
        }

        public virtual void HandleRequest(IHandlerContext context)
        {
            if (CanHandle(context))
            {
                ProcessRequest(context);
            }

            // Runs even when CanHandle was false, so context.Result must already be set here; the
            // subclasses shown set an error result in CanHandle for that case.
            if (!AllowedToContinue(context))
            {
                Console.WriteLine("It's not allowed to continue handlers.");
                return;
            }

            if (NextHandler != null)
            {
                NextHandler.HandleRequest(context);
            }
            else
            {
                // Also reached after the last handler in the chain succeeds.
                Console.WriteLine("Context cannot be handled.");
                return;
            }
        }

        protected virtual bool AllowedToContinue(IHandlerContext context)
        {
            return context.Result.IsSuccessful;
        }

        protected virtual bool CanHandle(IHandlerContext context)
        {
            return true;
        }

        protected virtual void ProcessRequest(IHandlerContext context)
        {
            Console.WriteLine($"Handler processed context: {context}");
        }

        protected virtual void CreateErrorResult(IHandlerContext context, Error? error = null)
        {
            // A failure is reported as Canceled when the shared token was cancelled, otherwise as
            // Failed.
            ExecutionResultType resultFailed = context.CancellationTokenSource.IsCancellationRequested ?
                        ExecutionResultType.Canceled : ExecutionResultType.Failed;

            context.Result = new ExecutionResult(resultFailed, context.Step, error);
        }

        protected virtual void CreateStepCompletedResult(IHandlerContext context)
        {
            context.Result = new ExecutionResult(ExecutionResultType.Completed, context.Step);
        }
    }
}
