// BelviLix element and calculation layer (Welvidor.BelviLix): a Revit command posted on the add-in's behalf. Its life starts
// when it is posted and ends when Revit is idle again, after the command has run; listeners hear of each new one.
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Welvidor.BelviLix.Common.Utility.Misc;

namespace Welvidor.BelviLix
{
    public class CRevPostCommand : ILifeSpanBounded
    {
        private readonly UIApplication m_uiApplication;

        private CRevPostCommand(UIApplication uiApplication, RevitCommandId commandId)
        {
            m_uiApplication = uiApplication;
            this.commandId = commandId;
        }

        /// <summary>Raised for each command posted, before it starts.</summary>
        public static event EventHandler<ILifeSpanBounded> newPostCommandStarted;

        public event EventHandler LifeSpanStarted;

        public event EventHandler LifeSpanEnded;

        public RevitCommandId commandId { get; }

        /// <summary>Posts the command; null when Revit can't post it now.</summary>
        public static CRevPostCommand post(UIApplication uiApplication, RevitCommandId commandId)
        {
            if (uiApplication == null || commandId == null || !uiApplication.CanPostCommand(commandId))
                return null;
            var command = new CRevPostCommand(uiApplication, commandId);
            newPostCommandStarted?.Invoke(null, command);
            command.LifeSpanStarted?.Invoke(command, EventArgs.Empty);
            uiApplication.Idling += command.OnIdling;
            uiApplication.PostCommand(commandId);
            return command;
        }

        private void OnIdling(object sender, IdlingEventArgs e)
        {
            m_uiApplication.Idling -= OnIdling;
            LifeSpanEnded?.Invoke(this, EventArgs.Empty);
        }
    }
}
