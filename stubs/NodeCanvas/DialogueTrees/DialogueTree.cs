// Stand-in for NodeCanvas.DialogueTrees (NodeCanvas): a dialogue tree plays its nodes one after another; the
// UI is asked to show each statement (OnSubtitlesRequest, it calls Continue when done) and each choice
// (OnMultipleChoiceRequest, it calls SelectOption). "[varName]" in a text is replaced by the value of that
// blackboard variable. The dialogue finishes after the last node or at a FinishNode, raising onFinish.
//
// The asset, e.g. Assets/Resources/Dialogues/Zoe.json:
//   { "type": "DialogueTree", "fields": { "nodes": [
//       { "type": "StatementNode", "actorName": "Zoe", "statement": { "text": "Hello [playerName]!", "audio": "Voices/zoe1" } },
//       { "type": "MultipleChoiceNode", "availableTime": 0, "choices": [
//           { "statement": { "text": "Armor" }, "next": "armor", "condition": { "type": "CheckBoolean", "valueA": { "name": "armorAvailable" } } },
//           { "statement": { "text": "Nothing" }, "next": "bye" } ] },
//       { "type": "TaskActionNode", "tag": "armor", "action": { "type": "ZoeRewardAction", "rewardType": { "value": "Armor" } } },
//       { "type": "StatementNode", "tag": "bye", "statement": { "text": "Bye." } } ] } }
// A node goes on to the node tagged "next", or else to the node after it. An empty actorName (or "SELF") is the
// DialogueTreeController's own object.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using NodeCanvas.Framework;

namespace NodeCanvas.DialogueTrees
{
    public interface IStatement
    {
        string text { get; }
        AudioClip audio { get; }
    }

    public interface IDialogueActor
    {
        string name { get; }
        Sprite portraitSprite { get; }
        Color dialogueColor { get; }
        Transform transform { get; }
    }

    [Serializable]
    public class Statement : IStatement
    {
        public string text = "";
        public AudioClip audio;

        string IStatement.text
        {
            get { return text; }
        }

        AudioClip IStatement.audio
        {
            get { return audio; }
        }
    }

    public class SubtitlesRequestInfo
    {
        public readonly IDialogueActor actor;
        public readonly IStatement statement;
        /// <summary>Call when the statement has been shown, to go on.</summary>
        public readonly Action Continue;

        public SubtitlesRequestInfo(IDialogueActor actor, IStatement statement, Action callback)
        {
            this.actor = actor;
            this.statement = statement;
            Continue = callback;
        }
    }

    public class MultipleChoiceRequestInfo
    {
        /// <summary>The options shown, each with the index to pass to SelectOption.</summary>
        public readonly Dictionary<IStatement, int> options;
        /// <summary>Seconds to choose in; 0 for no limit.</summary>
        public readonly float availableTime;
        /// <summary>Whether the statement said just before the choice should stay on screen.</summary>
        public readonly bool showLastStatement;
        public readonly Action<int> SelectOption;

        public MultipleChoiceRequestInfo(Dictionary<IStatement, int> options, float availableTime, bool showLastStatement, Action<int> callback)
        {
            this.options = options;
            this.availableTime = availableTime;
            this.showLastStatement = showLastStatement;
            SelectOption = callback;
        }
    }

    [Serializable]
    public abstract class DTNode
    {
        /// <summary>The name other nodes use to go to this one.</summary>
        public string tag;
        /// <summary>The tag of the node that follows; empty for the next node in the list.</summary>
        public string next;
    }

    /// <summary>An actor says a statement.</summary>
    [Serializable]
    public class StatementNode : DTNode
    {
        public string actorName;
        public Statement statement = new Statement();
    }

    /// <summary>The player picks one of the choices; each goes on to its own "next" (or the node's).</summary>
    [Serializable]
    public class MultipleChoiceNode : DTNode
    {
        [Serializable]
        public class Choice
        {
            public Statement statement = new Statement();
            public string next;
            /// <summary>When set, the choice is offered only while it holds.</summary>
            public ConditionTask condition;
        }

        public float availableTime;
        public List<Choice> choices = new List<Choice>();
    }

    /// <summary>Runs an action task until it ends, then goes on.</summary>
    [Serializable]
    public class TaskActionNode : DTNode
    {
        public ActionTask action;
    }

    /// <summary>Ends the dialogue, with finishState as its result.</summary>
    [Serializable]
    public class FinishNode : DTNode
    {
        public bool finishState = true;
    }

    public class DialogueTree : Graph
    {
        public static event Action<DialogueTree> OnDialogueStarted;
        public static event Action<DialogueTree> OnDialoguePaused;
        public static event Action<DialogueTree> OnDialogueFinished;
        public static event Action<SubtitlesRequestInfo> OnSubtitlesRequest;
        public static event Action<MultipleChoiceRequestInfo> OnMultipleChoiceRequest;

        public List<DTNode> nodes = new List<DTNode>();

        int m_current = -1;
        // Counts the nodes entered, so a callback from a node already left does nothing.
        int m_step;

        protected override void OnGraphStarted()
        {
            m_current = -1;
            Raise(OnDialogueStarted, this);
            Enter(0);
        }

        protected override void OnGraphUpdate()
        {
            if (Current is TaskActionNode node && node.action != null)
            {
                if (node.action.Execute(agent, blackboard) != Status.Running) Enter(NextOf(m_current, null));
            }
        }

        protected override void OnGraphPaused()
        {
            (Current as TaskActionNode)?.action?.Pause();
            Raise(OnDialoguePaused, this);
        }

        protected override void OnGraphStopped()
        {
            (Current as TaskActionNode)?.action?.Interrupt();
            m_current = -1;
            m_step++;
            Raise(OnDialogueFinished, this);
        }

        DTNode Current
        {
            get { return m_current >= 0 && m_current < nodes.Count ? nodes[m_current] : null; }
        }

        void Enter(int index)
        {
            while (isRunning)
            {
                if (index < 0 || index >= nodes.Count)
                {
                    Stop(true);
                    return;
                }
                bool afterStatement = Current is StatementNode;
                m_current = index;
                int step = ++m_step;
                switch (nodes[index])
                {
                    case StatementNode say:
                        var subtitles = new SubtitlesRequestInfo(Actor(say.actorName), Resolve(say.statement), () => Continue(step, null));
                        if (!Raise(OnSubtitlesRequest, subtitles)) Debug.LogWarning("Dialogue '" + name + "': nothing shows subtitles (OnSubtitlesRequest).");
                        return;
                    case MultipleChoiceNode choice:
                        var options = new Dictionary<IStatement, int>();
                        for (int i = 0; i < choice.choices.Count; i++)
                        {
                            if (choice.choices[i].condition == null || choice.choices[i].condition.Check(agent, blackboard)) options[Resolve(choice.choices[i].statement)] = i;
                        }
                        var request = new MultipleChoiceRequestInfo(options, choice.availableTime, afterStatement, i => Continue(step, choice.choices[i].next));
                        if (!Raise(OnMultipleChoiceRequest, request)) Debug.LogWarning("Dialogue '" + name + "': nothing shows choices (OnMultipleChoiceRequest).");
                        return;
                    case TaskActionNode action:
                        if (action.action != null && action.action.Execute(agent, blackboard) == Status.Running) return;
                        break;
                    case FinishNode finish:
                        Stop(finish.finishState);
                        return;
                }
                index = NextOf(index, null);
            }
        }

        void Continue(int step, string next)
        {
            if (isRunning && step == m_step) Enter(NextOf(m_current, next));
        }

        int NextOf(int index, string next)
        {
            if (string.IsNullOrEmpty(next)) next = nodes[index]?.next;
            if (string.IsNullOrEmpty(next)) return index + 1;
            int found = nodes.FindIndex(n => n != null && n.tag == next);
            if (found < 0) Debug.LogError("Dialogue '" + name + "' has no node tagged '" + next + "'.");
            return found;
        }

        IDialogueActor Actor(string actorName)
        {
            var owner = (IDialogueActor)agent;
            return string.IsNullOrEmpty(actorName) || actorName == "SELF" ? owner : new ProxyDialogueActor(actorName, owner.transform);
        }

        Statement Resolve(Statement statement)
        {
            string text = Regex.Replace(statement?.text ?? "", @"\[(\w+)\]", m =>
            {
                Variable variable = blackboard?.GetVariable(m.Groups[1].Value);
                return variable == null ? m.Value : variable.value?.ToString() ?? "null";
            });
            return new Statement { text = text, audio = statement?.audio };
        }

        // Listeners left by objects destroyed without OnDisable (a reset world) are skipped.
        static bool Raise<T>(Action<T> handlers, T arg)
        {
            bool handled = false;
            foreach (Action<T> handler in handlers?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                if (handler.Target is UnityEngine.Object target && target == null) continue;
                handled = true;
                handler(arg);
            }
            return handled;
        }
    }

    /// <summary>An actor known only by name (no object of its own in the scene), speaking from the owner's place.</summary>
    class ProxyDialogueActor : IDialogueActor
    {
        public ProxyDialogueActor(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
        }

        public string name { get; }

        public Sprite portraitSprite
        {
            get { return null; }
        }

        public Color dialogueColor
        {
            get { return Color.white; }
        }

        public Transform transform { get; }
    }

    public class DialogueTreeController : GraphOwner<DialogueTree>, IDialogueActor
    {
        public DialogueTreeController()
        {
            enableAction = EnableAction.DoNothing;
        }

        Sprite IDialogueActor.portraitSprite
        {
            get { return null; }
        }

        Color IDialogueActor.dialogueColor
        {
            get { return Color.white; }
        }

        public void StartDialogue()
        {
            StartBehaviour();
        }
    }
}
