/*
 * Caches one IBaseHandler per class name. The handler is created through CreateHandler on the
 * first request, and the same instance is returned afterwards.
 */
using Qarth;
using System.Collections.Generic;
namespace SydaTia.Game
{
    public class HandlerMgr : TSingleton<HandlerMgr>
    {
        private Dictionary<string,IBaseHandler> m_DicHandler;
        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            m_DicHandler = new Dictionary<string, IBaseHandler>();
        }

        public IBaseHandler GetHandlerByName(string className)
        {
            IBaseHandler handler = null;
            m_DicHandler.TryGetValue(className,out handler);
            // Either a missing key or a stored null triggers creation, and the new handler
            // overwrites the entry.
            if (handler == null)
            {
                handler = className.CreateHandler<IBaseHandler>();
                m_DicHandler[className] = handler;
            }
            return handler;
        }
    }
}
