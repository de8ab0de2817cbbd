// Stand-in for Qarth's application frame: the application manager that boots the game, module
// managers with their modules, and the start process that runs its nodes one after another.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Qarth
{
    /// <summary>
    /// Boots in Start: third-party setup, environment, then the game. Pause and quit reach the
    /// EventSystem as EngineEventID events.
    /// </summary>
    public abstract class AbstractApplicationMgr<T> : TMonoSingleton<T> where T : AbstractApplicationMgr<T>
    {
        protected abstract void InitThirdLibConfig();
        protected abstract void InitAppEnvironment();
        protected abstract void StartGame();

        private void Start()
        {
            InitThirdLibConfig();
            InitAppEnvironment();
            StartGame();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationPauseChange, pauseStatus);
        }

        private void OnApplicationQuit()
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationQuit);
        }
    }

    public abstract class AbstractModule
    {
        public MonoBehaviour actor { get; internal set; }

        internal void Awake(MonoBehaviour owner)
        {
            actor = owner;
            OnComAwake();
        }

        protected virtual void OnComAwake()
        {
        }

        public virtual void OnComLateUpdate(float dt)
        {
        }
    }

    /// <summary>
    /// Holds the modules added to it and passes its LateUpdate on to them.
    /// </summary>
    public abstract class AbstractModuleMgr<T> : TMonoSingleton<T> where T : AbstractModuleMgr<T>
    {
        readonly List<AbstractModule> m_Modules = new List<AbstractModule>();

        public TModule AddCom<TModule>() where TModule : AbstractModule, new()
        {
            TModule module = GetCom<TModule>();
            if (module != null)
            {
                return module;
            }
            module = new TModule();
            m_Modules.Add(module);
            module.Awake(this);
            return module;
        }

        public TModule GetCom<TModule>() where TModule : AbstractModule
        {
            foreach (AbstractModule m in m_Modules)
            {
                if (m is TModule t)
                {
                    return t;
                }
            }
            return null;
        }

        private void LateUpdate()
        {
            foreach (AbstractModule m in m_Modules.ToArray())
            {
                m.OnComLateUpdate(Time.deltaTime);
            }
        }
    }

    public abstract class ExecuteNode
    {
        public bool isFinish { get; protected set; }

        public virtual void OnBegin()
        {
        }

        public virtual void OnExecute()
        {
        }

        public virtual void OnEnd()
        {
        }
    }

    /// <summary>
    /// Runs its nodes in order: OnBegin, then OnExecute once a frame until the node is finished,
    /// then OnEnd; the listener is called after the last node.
    /// </summary>
    public abstract class AbstractStartProcess : AbstractModule
    {
        readonly List<ExecuteNode> m_Nodes = new List<ExecuteNode>();

        protected abstract void InitExechuteContainer();

        protected void Append(ExecuteNode node)
        {
            m_Nodes.Add(node);
        }

        protected override void OnComAwake()
        {
            InitExechuteContainer();
        }

        public void StartProcess(Action listener)
        {
            actor.StartCoroutine(Execute(listener));
        }

        IEnumerator Execute(Action listener)
        {
            foreach (ExecuteNode node in m_Nodes)
            {
                node.OnBegin();
                while (!node.isFinish)
                {
                    yield return null;
                    node.OnExecute();
                }
                node.OnEnd();
            }
            listener?.Invoke();
        }
    }
}
