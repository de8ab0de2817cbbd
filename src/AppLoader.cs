/*
 * Logs the ApplicationMgr singleton's type name in Awake, then destroys its own GameObject in
 * Start.
 */
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
    public class AppLoader : MonoBehaviour
    {
        private void Awake()
        {
            Log.i("Init[{0}]", TMonoSingleton<ApplicationMgr>.S.GetType().Name);
        }

        private void Start()
        {
            Destroy(gameObject);
        }
    }
}
