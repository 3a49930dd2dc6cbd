/*
 * Builds a project telemetry bundle: the default project bundle, plus the trigger value when one
 * was given. Constructors chain down to the one that stores the wrapped provider, which subclasses
 * read through Decorable.
 */
namespace Welvidor.BelviLix.Telemetry
{
    class ProjectTelemetryBase : IProjectTelemetryProvider
    {
        public ProjectTelemetryBase(ProjectTelemetryTrigger trigger) : this(trigger, null)
        { }     //!constructor


        protected ProjectTelemetryBase(ProjectTelemetryTrigger trigger,
                            IProjectTelemetryProvider decorable) : this(decorable)
        {
            this.trigger = trigger;         //!dynamic trigger
        }       //!constructor


        /// <summary>
        /// Used alone by subclasses, this leaves trigger null.
        /// </summary>
        protected ProjectTelemetryBase(IProjectTelemetryProvider decorable)
        {
            this.decorable = decorable;
        }       //!constructor


        protected IProjectTelemetryProvider Decorable
        { get { return decorable; } }       //!Decorable


        public virtual DataBundle GetDataBundle()
        {
            var bundle = DataBundle.CreateDefaultMcProjectBundle();
            // With no trigger the Trigger property is left unset; the first Value unwraps the
            // nullable, the second reads the trigger's own value.
            if( trigger != null )
                bundle.SetProperty(TelemetryProperties.Trigger, trigger.Value.Value);
            return bundle;
        }       //!GetDataBundle()




        //========================== PRIVATE
        private IProjectTelemetryProvider decorable;        //!Decorable instance -> decorator pattern

        private ProjectTelemetryTrigger? trigger;   //!dynamic trigger
    }       //!class ProjectTelemetryBase
}       //!namespace
