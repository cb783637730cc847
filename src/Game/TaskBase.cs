/*
 * Defines the shared state and overridable hooks for tasks held as ScriptableObject assets: an ID,
 * title and description translation keys, a type, a spawn item and a difficulty. Completed sets
 * HaveCompleted and stamps LastCompleted, which Save and Load keep in PlayerPrefs, while Init
 * clears the completion flag.
 */
using System;
using UnityEngine;
using Localization;

namespace Game
{
    class TaskBase : ScriptableObject
    {
        public string TaskID;

        // Last time Task is Completed
        [NonSerialized]
        public long LastCompleted;

        [SerializeField]
        protected string Title;
        [SerializeField]
        protected string Desc;

        public TaskEvent taskType;

        [NonSerialized]
        public bool haveProgressed;

        public SpawnItem spawnItem;

        public TaskDifficulty Difficulty;
        [NonSerialized]
        public bool HaveCompleted;

        public virtual void Completed()
        {
            HaveCompleted = true;
            LastCompleted = DateTime.Now.Ticks;
        }

        public virtual void Reset()
        {

        }

        public virtual void Save()
        {

            // Stored as a string under a key such as "daily_LastCompleted" for TaskID "daily"; the
            // ticks come from local time via DateTime.Now.
            PlayerPrefs.SetString(GetSaveID("LastCompleted"), LastCompleted.ToString());
        }

        public virtual void Load()
        {
            string last = PlayerPrefs.GetString(GetSaveID("LastCompleted"), "0");
            // Defaults to 0 when nothing was saved; a stored value that isn't an integer makes
            // long.Parse throw.
            LastCompleted = long.Parse(last);
        }

        public virtual void Init()
        {
            HaveCompleted = false;
        }

        public virtual void Update()
        {
        }

        public virtual float Progress()
        {
            return 0;
        }

        /// <summary>
        /// Returns true until Completed has run since the last Init.
        /// </summary>
        protected virtual bool ValidUpdate()
        {
            return !HaveCompleted;
        }

        protected string GetSaveID(string id)
        {
            return string.Format("{0}_{1}", TaskID, id);
        }

        public virtual void CustomEventTrigger(TaskEvent eventID)
        {

        }

        /// <summary>
        /// The item is dropped here, so subclasses that ignore it only need to override the
        /// single-argument overload.
        /// </summary>
        public virtual void CustomEventTrigger(TaskEvent eventID,SpawnItem item)
        {
            CustomEventTrigger(eventID);
        }

        public virtual string TaskTitle()
        {
            return LanguangeManager.getTranslation(Title);
        }

        public virtual string TaskDesc()
        {
            return LanguangeManager.getTranslation(Desc);
        }
    }
}
