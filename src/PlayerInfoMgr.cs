/*
 * A GameData handler whose constructor loads saved data, runs an empty first-init check and turns
 * on auto-save; it also shares static event and dirty-data recorders.
 */
using Qarth;

namespace SydaTia.Game
{
    public class PlayerInfoMgr : DataClassHandler<GameData>
    {
        public static EventSystem itemEventSystem = new EventSystem();

        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        public PlayerInfoMgr()
        {
            Load();
            CheckFirstInit();
            EnableAutoSave();
        }
        protected void CheckFirstInit()
        {
        }
    }
}
