/*
 * Keeps one shared blocker for each library adapter type. Each block request either schedules up
 * to three lowest-priority blocking tasks through that adapter's task scheduler, or, once three
 * are listed, drops completed ones and broadcasts a block message at most once per second. The
 * static Block entry point holds the class-wide lock while it calls into the instance, which then
 * takes its own lock, so the two locks are always taken in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;

namespace Elnolin.Sdk.ViewModels
{
    internal class ExtractionTaskBlocker
    {
        private object blockingTaskLock = new object();
        private List<BlockingTask> currentBlockingTasks;
        /// <summary>
        /// Time of the last broadcast, read and written only under blockingTaskLock.
        /// </summary>
        private DateTime lastKwikBlockThumbnailExtraction;
        private static readonly TimeSpan minTimeDistanceBetweenKwikBlockThumbnailExtractionMessages = new TimeSpan(0, 0, 1);
        /// <summary>
        /// Keyed by the adapter's runtime type, so adapters of the same type share one task list
        /// and throttle; created lazily under myClassLock.
        /// </summary>
        private static Dictionary<Type, ExtractionTaskBlocker> extractionTaskBlockers;
        private static object myClassLock = new object();

        public static void Block(LibraryAdapter libraryAdapter)
        {
            if (libraryAdapter != null)
            {
                lock (myClassLock)
                {
                    if (extractionTaskBlockers == null)
                    {
                        extractionTaskBlockers = new Dictionary<Type, ExtractionTaskBlocker>();
                    }

                    if (!extractionTaskBlockers.TryGetValue(libraryAdapter.GetType(), out var value))
                    {
                        value = new ExtractionTaskBlocker();
                        extractionTaskBlockers[libraryAdapter.GetType()] = value;
                    }

                    value.BlockExtractionTasks(libraryAdapter);
                }
            }
        }

        private void BlockExtractionTasks(LibraryAdapter libraryAdapter)
        {
            lock (blockingTaskLock)
            {
                if (currentBlockingTasks == null)
                {
                    currentBlockingTasks = new List<BlockingTask>();
                }
                // Below three tasks, a new one is added only when the list is empty or the first
                // task's RestTime is under one second; completed tasks are not pruned on this
                // path.
                if (currentBlockingTasks.Count() < 3)
                {
                    if (!currentBlockingTasks.Any() || currentBlockingTasks[0].RestTime < minTimeDistanceBetweenKwikBlockThumbnailExtractionMessages)
                    {
                        BlockingTask yetAnotherBlockingTask = new BlockingTask(TaskPriority.Lowest, libraryAdapter.SimpleIpc, SimpleIpcMessage.ResumeThumbnailExtraction, SimpleIpcMessage.KwikBlockThumbnailExtraction, "ThumbnailExtraction-BlockingTask", 100, true);
                        currentBlockingTasks.Add(yetAnotherBlockingTask);
                        Elnolin.Sdk.Helper.PowerManagementHelper.SetPowerManagementMode();
                        libraryAdapter.TaskScheduler.PushIn(yetAnotherBlockingTask);
                    }
                    return;
                }
                // Runs backwards so RemoveAt does not shift indices still to be visited.
                for (int index = currentBlockingTasks.Count() - 1; index >= 0; index--)
                {
                    if (currentBlockingTasks[index].IsCompleted)
                    {
                        currentBlockingTasks.RemoveAt(index);
                    }
                }
                // MinValue means nothing has been broadcast yet; for example, a call 0.4 s after
                // the last broadcast sends nothing, while one 1.2 s after sends and resets the
                // time.
                if (lastKwikBlockThumbnailExtraction == DateTime.MinValue || DateTime.Now - lastKwikBlockThumbnailExtraction > minTimeDistanceBetweenKwikBlockThumbnailExtractionMessages)
                {
                    libraryAdapter.SimpleIpc.Broadcast(SimpleIpcMessage.KwikBlockThumbnailExtraction);
                    lastKwikBlockThumbnailExtraction = DateTime.Now;
                }
            }
        }
    }
}
