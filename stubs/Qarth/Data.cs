// Stand-in for Qarth's save data: dirty tracking and DataClassHandler, which keeps one data
// class as JSON (LitJson) in the data folder, saves it every few seconds and on quit.
using System.IO;
using LitJson;
using UnityEngine;

namespace Qarth
{
    public class DataDirtyRecorder
    {
        public bool isDirty { get; private set; }

        public void SetIsDirty(bool dirty)
        {
            isDirty = dirty;
        }
    }

    public class DataDirtyHandler
    {
        protected DataDirtyRecorder m_Recorder;

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_Recorder = recorder;
        }

        public void SetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.SetIsDirty(true);
            }
        }
    }

    public abstract class IDataClass : DataDirtyHandler
    {
        public virtual void InitWithEmptyData()
        {
        }

        public virtual void OnDataLoadFinish()
        {
        }
    }

    public class DataClassHandler<T> where T : IDataClass, new()
    {
        /// <summary>
        /// Seconds of real time between autosave checks.
        /// </summary>
        const float AUTO_SAVE_INTERVAL = 5f;

        static T s_Data;

        public static T data
        {
            get { return s_Data; }
        }

        public static string dataFilePath
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        /// <summary>
        /// Reads the saved file, or starts from InitWithEmptyData when there is none; either way
        /// the data is in place before OnDataLoadFinish runs.
        /// </summary>
        protected void Load()
        {
            if (File.Exists(dataFilePath))
            {
                s_Data = JsonMapper.ToObject<T>(File.ReadAllText(dataFilePath));
            }
            else
            {
                s_Data = new T();
                s_Data.InitWithEmptyData();
            }
            s_Data.OnDataLoadFinish();
        }

        /// <summary>
        /// Saves every few seconds of real time, and on quit.
        /// </summary>
        protected void EnableAutoSave()
        {
            TMonoSingleton<Timer>.S.Post2Really(x => Save(), AUTO_SAVE_INTERVAL, -1);
            TSingleton<EventSystem>.S.Register(EngineEventID.OnApplicationQuit, (key, args) => Save());
        }

        public static void Save()
        {
            if (s_Data == null)
            {
                return;
            }
            File.WriteAllText(dataFilePath, JsonMapper.ToJson(s_Data));
        }
    }
}
