/*
 * Holds one key and the Run action bound to it. Its setters return the same instance so calls can
 * be chained.
 */
using Qarth;
using UnityEngine;
namespace SydaTia.Game
{
    public class MyActionHandler
    {
        public KeyCode keyCode;
        public Run keycodeRun;
        public KeyCode currentKey
        {
            get { return keyCode; }
        }
        public Run currentAction
        {
            get { return keycodeRun; }
        }
        /// <summary>
        /// Ignores the instance it is called on and returns a new handler with nothing bound.
        /// </summary>
        public MyActionHandler Creat()
        {
            return new MyActionHandler();
        }
        /// <summary>
        /// Sets both the key and the action in one step, e.g. Creat().BingingKeyValue(key, action),
        /// and later ReplaceKey or ReplaceValue change just one of them.
        /// </summary>
        public MyActionHandler BingingKeyValue(KeyCode key, Run value)
        {
            keyCode = key;
            keycodeRun = value;
            return this;
        }
        public MyActionHandler ReplaceKey(KeyCode key)
        {
            keyCode = key;
            return this;
        }
        public MyActionHandler ReplaceValue(Run value)
        {
            keycodeRun = value;
            return this;
        }
    }
}
