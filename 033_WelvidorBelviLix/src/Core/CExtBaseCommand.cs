using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Interfaces;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Base of the BelviLix commands. Execute checks the demands that the command's ARev*
    /// attributes state (dataset, view type, 3D view, work plane, ...) and refuses the command
    /// (cancelled, with the message of the first unmet demand); otherwise it runs performCommandTasks through the
    /// command executer (telemetry, batch triggers) and finishCommand after it.
    /// </summary>
    public abstract class CExtBaseCommand : IExternalCommand, IRevitCommand
    {
        private protected UIApplication m_uiApplication;

        private protected Autodesk.Revit.ApplicationServices.Application m_application;

        private protected UIDocument m_uiDocument;

        private protected Document m_document;

        /// <summary>The BelviLix data of the command's document.</summary>
        private protected CRevDocument m_rdocument;

        /// <summary>Why the command did not finish, reported to Revit when it fails.</summary>
        private protected string m_message;

        public CommandId Id => CommandUtils.SeekForCommandId(GetType());

        /// <summary>The demands checked before the command runs; by default the class's attributes.</summary>
        private protected virtual IRevEnvironmentDemandProvider environmentDemands => new CRevAttributeEnvDemandProvider(GetType());

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            m_uiApplication = commandData.Application;
            m_application = m_uiApplication.Application;
            m_uiDocument = m_uiApplication.ActiveUIDocument;
            m_document = m_uiDocument?.Document;
            m_rdocument = CRevDocument.get(m_document);

            IRevEnvironmentDemandProvider demands = environmentDemands;
            var environment = new CRevMCEnvironmentManager(m_document);
            if (!environment.initApplication(demands) || !environment.initProject() || !environment.initOperation(demands))
            {
                // The environment manager has shown why; the command does not run.
                message = environment.lastMessage;
                return Result.Cancelled;
            }

            // The modify tools (segment connect, vertical offset) are set up once for the running application.
            Welvidor.BelviLix.Features1.PluginInit.Init(m_uiApplication);

            ITriggerEventSource trigger = commandTrigger();
            if (trigger != null)
            {
                BatchReactor.Default.SubscribeTriggeringEvents(trigger);
            }

            bool done;
            try
            {
                done = CommandExecuter.Instance.ExecuteCommand(this, m_document);
            }
            finally
            {
                environment.finishOperation();
            }
            if (done)
            {
                return Result.Succeeded;
            }
            if (m_message == null)
            {
                return Result.Cancelled;
            }
            message = m_message;
            return Result.Failed;
        }

        /// <summary>Runs the command's tasks, then its clean-up.</summary>
        public bool Run()
        {
            try
            {
                return performCommandTasks();
            }
            finally
            {
                finishCommand();
            }
        }

        /// <summary>Runs the command in a batch on the application's active document.</summary>
        public CRevOperationResult Run(BatchCommandData commandData)
        {
            m_uiApplication = commandData.UiApplication;
            m_application = m_uiApplication.Application;
            m_uiDocument = m_uiApplication.ActiveUIDocument;
            m_document = m_uiDocument?.Document;
            m_rdocument = CRevDocument.get(m_document);
            var result = new CRevOperationResult { totalOperationCount = 1 };
            if (!Run())
            {
                result.addResultMessage(m_message ?? CRevString.localStr(45550, "Failed"), 45550, CRevResultMessage.ResultType.error);
            }
            return result;
        }

        /// <summary>
        /// The command's work: by default the feature known for the command's id. A command with
        /// neither its own tasks nor a feature has no work in this build, and says so.
        /// </summary>
        private protected virtual bool performCommandTasks()
        {
            FeatureImplementationBase feature = CRevFeatureDispatcher.create(Id, m_uiApplication);
            if (feature != null)
            {
                return feature.Do();
            }
            m_message = CRevString.localStr(21042, "The command " + GetType().Name + " is not available in this build.");
            return false;
        }

        /// <summary>Clean-up after the command's tasks, run also when they fail.</summary>
        private protected virtual void finishCommand()
        {
        }

        /// <summary>The source of the events that start batch runs on this command, if any.</summary>
        protected virtual ITriggerEventSource commandTrigger()
        {
            return null;
        }
    }
}
