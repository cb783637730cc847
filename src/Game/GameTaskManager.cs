using System;
using UnityEngine;
using Data;
using Helpers;
using Localization;

namespace Game
{
    /// <summary>
    /// Runs one task at a time from the task list. Run events go to the active task; once it is
    /// done it pays a star, and the next task comes after the refresh wait
    /// (GameData.getTaskWaitRefreshTime) counted from GameData.timeStartTask. The list is taken in
    /// turn, the refresh count picking the next one.
    /// </summary>
    class GameTaskManager : MonoBehaviour
    {
        public static GameTaskManager Instance { get; private set; }

        public TaskBase[] tasks;

        internal TaskBase activeTask;

        int numTaskRefresh;

        void Awake()
        {
            Instance = this;
        }

        public void Load()
        {
            for (int i = 0; i < tasks.Length; i++)
            {
                tasks[i].Load();
            }
            numTaskRefresh = PlayerPrefs.GetInt("numTaskRefresh", 0);
            // -1 while the refresh wait runs; a first start has the first task active.
            int index = PlayerPrefs.GetInt("activeTask", 0);
            activeTask = index >= 0 && index < tasks.Length ? tasks[index] : null;
            RefreshTask();
        }

        public void Save()
        {
            for (int i = 0; i < tasks.Length; i++)
            {
                tasks[i].Save();
            }
            PlayerPrefs.SetInt("numTaskRefresh", numTaskRefresh);
            PlayerPrefs.SetInt("activeTask", Array.IndexOf(tasks, activeTask));
        }

        /// <summary>
        /// Seconds left before the next task comes; zero or less once the wait is over.
        /// </summary>
        float WaitLeft()
        {
            return GameData.getTaskWaitRefreshTime(numTaskRefresh) - (DateTime.UtcNow.Ticks - GameData.timeStartTask.Ticks) / TimeSpan.TicksPerSecond;
        }

        void RefreshTask()
        {
            if (activeTask == null && tasks.Length > 0 && WaitLeft() <= 0)
            {
                activeTask = tasks[numTaskRefresh % tasks.Length];
            }
        }

        /// <summary>
        /// false while a run is set up (the next task may come in now, before items spawn); true
        /// when it starts, which inits the active task.
        /// </summary>
        public void SwitchToIngame(bool ingame)
        {
            if (!ingame)
            {
                RefreshTask();
            }
            else if (activeTask != null)
            {
                activeTask.Init();
            }
        }

        public SpawnItem ActiveSpawnItem()
        {
            return activeTask != null ? activeTask.spawnItem : SpawnItem.None;
        }

        bool CanTrigger()
        {
            return activeTask != null && GameManager.instance.ingame && !GameSettings.disableTask;
        }

        public void CustomEventTrigger(TaskEvent eventID)
        {
            if (CanTrigger())
            {
                activeTask.CustomEventTrigger(eventID);
            }
        }

        public void CustomEventTrigger(TaskEvent eventID, SpawnItem item)
        {
            if (CanTrigger())
            {
                activeTask.CustomEventTrigger(eventID, item);
            }
        }

        public void UpdateActiveTask()
        {
            if (!CanTrigger())
            {
                return;
            }
            activeTask.Update();
            if (activeTask.Progress() >= 1f)
            {
                activeTask.Completed();
                AudioManager.instance.playSfx2D(AudioManager.instance.taskCompleted, transform);
                GameManager.instance.starGained++;
                GameManager.instance.addMoney(GameSettings.CoinPerStar);
                numTaskRefresh++;
                GameData.timeStartTask = DateTime.UtcNow;
                activeTask = null;
                GameData.saveData();
            }
        }

        /// <summary>
        /// Called after every reminder was cancelled: while the wait runs, one reminder is set for
        /// when the next task comes.
        /// </summary>
        public void SetupNotifications()
        {
            float left = WaitLeft();
            if (activeTask == null && tasks.Length > 0 && left >= 1)
            {
                UM_NotificationController.Instance.ScheduleLocalNotification(LanguangeManager.getTranslation("notification_task_title"), LanguangeManager.getTranslation("notification_task_desc"), (int)left, GameSettings.TaskNotificationID);
            }
        }
    }
}
