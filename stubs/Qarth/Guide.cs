// Stand-in for Qarth's guide engine: guides and their steps come from the Guide and GuideStep
// tables; a step's trigger is made by name with its parameters and started, and once it reports
// ready the step's commands are made and started; FinishStep ends the step and starts the next.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Qarth
{
    public interface ITrigger
    {
        bool isReady { get; }
        void SetParam(object[] param);
        void Start(Action<bool, ITrigger> listener);
        void Stop();
    }

    public class GuideStep
    {
        public int stepID;
        public int guideID;
        /// <summary>
        /// "TypeName:param1,param2", or empty for a step that starts at once.
        /// </summary>
        public string trigger;
        /// <summary>
        /// Commands in the trigger's form, separated by ';'.
        /// </summary>
        public string commands;

        public static void Split(string spec, out string name, out object[] param)
        {
            int colon = spec.IndexOf(':');
            name = (colon < 0 ? spec : spec.Substring(0, colon)).Trim();
            param = colon < 0 ? new object[0] : Array.ConvertAll(spec.Substring(colon + 1).Split(','), p => (object)p.Trim());
        }
    }

    public abstract class AbstractGuideCommand
    {
        public GuideStep guideStep { get; private set; }

        public virtual void SetParam(object[] pv)
        {
        }

        internal void Start(GuideStep step)
        {
            guideStep = step;
            OnStart();
        }

        internal void Finish(bool forceClean)
        {
            OnFinish(forceClean);
        }

        protected abstract void OnStart();

        protected abstract void OnFinish(bool forceClean);

        protected void FinishStep()
        {
            TMonoSingleton<GuideMgr>.S.FinishStep(guideStep);
        }
    }

    /// <summary>
    /// Shows the text of a language key as a float message.
    /// </summary>
    public class NormalTipsCommand : AbstractGuideCommand
    {
        string m_Key;

        public override void SetParam(object[] pv)
        {
            m_Key = pv.Length > 0 ? (string)pv[0] : "";
        }

        protected override void OnStart()
        {
            TSingleton<FloatMessage>.S.ShowMsg(TDLanguageTable.Get(m_Key));
        }

        protected override void OnFinish(bool forceClean)
        {
        }
    }

    /// <summary>
    /// Finishes the step when the button at the given hierarchy path is clicked.
    /// </summary>
    public class GuideButtonCommand : AbstractGuideCommand
    {
        string m_Path;
        Button m_Button;

        public override void SetParam(object[] pv)
        {
            m_Path = pv.Length > 0 ? (string)pv[0] : "";
        }

        protected override void OnStart()
        {
            GameObject go = GameObject.Find(m_Path);
            m_Button = go == null ? null : go.GetComponent<Button>();
            if (m_Button == null)
            {
                Log.e("GuideButtonCommand: no button at " + m_Path);
                return;
            }
            m_Button.onClick.AddListener(FinishStep);
        }

        protected override void OnFinish(bool forceClean)
        {
            if (m_Button != null)
            {
                m_Button.onClick.RemoveListener(FinishStep);
            }
        }
    }

    public static class TDGuideTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "Guide");
    }

    public static class TDGuideStepTable
    {
        public static readonly TDRows data = new TDRows();
        public static readonly TDTableMetaData metaData = new TDTableMetaData(data.Parse, "GuideStep");
    }

    public class GuideMgr : TMonoSingleton<GuideMgr>
    {
        readonly Dictionary<string, Type> m_Triggers = new Dictionary<string, Type>();
        readonly Dictionary<string, Type> m_Commands = new Dictionary<string, Type>();
        readonly Dictionary<GuideStep, List<AbstractGuideCommand>> m_Running = new Dictionary<GuideStep, List<AbstractGuideCommand>>();

        public void RegisterGuideTrigger(Type type)
        {
            m_Triggers[type.Name] = type;
        }

        public void RegisterGuideCommand(Type type)
        {
            m_Commands[type.Name] = type;
        }

        static string FinishKey(int guideID)
        {
            return "guide_finish_" + guideID;
        }

        List<GuideStep> Steps(int guideID)
        {
            var steps = new List<GuideStep>();
            foreach (Dictionary<string, string> row in TDGuideStepTable.data.rows)
            {
                if (int.Parse(row["GuideID"]) == guideID)
                {
                    steps.Add(new GuideStep
                    {
                        stepID = int.Parse(row["Id"]),
                        guideID = guideID,
                        trigger = row.TryGetValue("Trigger", out string t) ? t : "",
                        commands = row.TryGetValue("Commands", out string c) ? c : "",
                    });
                }
            }
            return steps;
        }

        /// <summary>
        /// Starts the first step of every guide that has not been finished.
        /// </summary>
        public void StartGuideTrack()
        {
            foreach (Dictionary<string, string> row in TDGuideTable.data.rows)
            {
                int id = int.Parse(row["Id"]);
                List<GuideStep> steps = Steps(id);
                if (PlayerPrefs.GetInt(FinishKey(id), 0) == 0 && steps.Count > 0)
                {
                    StartStep(steps[0]);
                }
            }
        }

        void StartStep(GuideStep step)
        {
            if (string.IsNullOrEmpty(step.trigger))
            {
                RunCommands(step);
                return;
            }
            GuideStep.Split(step.trigger, out string name, out object[] param);
            if (!m_Triggers.TryGetValue(name, out Type type))
            {
                Log.e("Guide trigger not registered: " + name);
                return;
            }
            var trigger = (ITrigger)Activator.CreateInstance(type);
            trigger.SetParam(param);
            trigger.Start((ready, t) =>
            {
                if (ready)
                {
                    t.Stop();
                    RunCommands(step);
                }
            });
        }

        void RunCommands(GuideStep step)
        {
            var list = new List<AbstractGuideCommand>();
            m_Running[step] = list;
            foreach (string spec in step.commands.Split(';'))
            {
                if (spec.Trim().Length == 0)
                {
                    continue;
                }
                GuideStep.Split(spec, out string name, out object[] param);
                if (!m_Commands.TryGetValue(name, out Type type))
                {
                    Log.e("Guide command not registered: " + name);
                    continue;
                }
                var command = (AbstractGuideCommand)Activator.CreateInstance(type);
                command.SetParam(param);
                list.Add(command);
            }
            foreach (AbstractGuideCommand command in list)
            {
                if (m_Running.ContainsKey(step))
                {
                    command.Start(step);
                }
            }
        }

        /// <summary>
        /// Ends the step's commands and starts the guide's next step, or records the guide as
        /// finished after its last one.
        /// </summary>
        public void FinishStep(GuideStep step)
        {
            if (step == null || !m_Running.TryGetValue(step, out List<AbstractGuideCommand> list))
            {
                return;
            }
            m_Running.Remove(step);
            foreach (AbstractGuideCommand command in list)
            {
                command.Finish(false);
            }
            List<GuideStep> steps = Steps(step.guideID);
            int index = steps.FindIndex(s => s.stepID == step.stepID);
            if (index >= 0 && index + 1 < steps.Count)
            {
                StartStep(steps[index + 1]);
            }
            else
            {
                PlayerPrefs.SetInt(FinishKey(step.guideID), 1);
            }
        }
    }
}
