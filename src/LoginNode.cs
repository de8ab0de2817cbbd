/*
 * A startup node that logs its name and finishes on its first execute call.
 */
using Qarth;

namespace SydaTia.Game
{
    public class LoginNode : ExecuteNode
    {
        public override void OnExecute()
        {
            Log.i("ExecuteNode:" + GetType().Name);
            isFinish = true;
        }
    }
}
