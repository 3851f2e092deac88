// Stand-in for the ToastNotifications / ToastNotifications.Messages NuGet packages,
// written from the calls made by ObjectDesktopManager; provides only what it uses.
using System;

namespace ToastNotifications.Lifetime
{
    /// <summary>Upper bound on the number of notifications shown at the same time.</summary>
    public sealed class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        internal int Count { get; }

        public static MaximumNotificationCount FromCount(int count)
        {
            if (count < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "The maximum notification count must be at least 1.");
            }

            return new MaximumNotificationCount(count);
        }
    }

    /// <summary>Closes each notification after a fixed lifetime and limits how many are open.</summary>
    public class TimeAndCountBasedLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            if (maximumNotificationCount == null)
            {
                throw new ArgumentNullException(nameof(maximumNotificationCount));
            }

            NotificationLifetime = notificationLifetime;
            MaximumCount = maximumNotificationCount.Count;
        }

        internal TimeSpan NotificationLifetime { get; }

        internal int MaximumCount { get; }
    }
}
