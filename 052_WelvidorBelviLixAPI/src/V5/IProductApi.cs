namespace Welvidor.BelviLix.API.V5
{
    /// <summary>
    /// Executes different kind of manual installations of BelviLix products like
    /// ducts, fittings, terminals and equipment.
    /// </summary>
    /// <remarks>
    /// The return status code describes the result of the operation or an error cause.
    /// </remarks>
    public interface IProductApi : V4.IProductApi
    {
        /// <summary>
        /// * Starts the GUI installation process
        /// </summary>
        /// <param name="productClass">Product class. Describe device type</param>
        /// <param name="preSel">Name of productfamily or device type to be selected directly in the dialog e.g.: ductwork, piping, equipment</param>
        /// <param name="preSel2">to be selected directly in the dialog e.g.: bend. Valid vaules: see devices in MCDucting.qpd, MCPiping.qpd, MCInstances.qpd</param>
        /// <param name="preDefinedProperties">Name = value pairs for predefining properties to the product being installed. Format: "PROPERTY1=VALUE1,PROPERTY2=VALUE2"</param>
        /// <returns>A status code describing the result of the operation.</returns>
        /// <remarks>
        /// preSel of device type depends on the API version
	    /// Common parameter values 
	    /// ductwork 
	    /// Bend         
		///	Branch       
		///	Cap          
		///	Damper       
		///	Flexduct     
		///	FlexTee      
		///	Grille       
		///	Reducer      
		///	Resistance   
		///	Rectangular  
		///	RigidDuct    
		///	Round        
		///	Shape        
		///	Silencer     
		///	Spare        
		///	Tap          
		///	Collector    
		///	Unit         
		///	Unitbase
    	///
    	///piping
		///	Bend        
		///	Branch      
		///	Cap         
		///	Fitting     
		///	Flange      
		///	Flexhose    
		///	Spare       
		///	FlexTee     
		///	Global      
		///	Pipe        
		///	Reducer     
		///	Shape       
		///	Tap     
		///	Twowaysilencer 
        ///</remarks>		
        ApiStatusCode StartProductInstallation(int productClass, string preSel, string preSel2, string preDefinedProperties);
    }
}
