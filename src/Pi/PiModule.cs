/*
 * Base class for modules; Initialize does nothing unless a subclass overrides it.
 */
namespace Pi{

	public abstract class PiModule {
        protected PiModule()
        { }
		public virtual void Initialize () {
		}
	} // Module
}
