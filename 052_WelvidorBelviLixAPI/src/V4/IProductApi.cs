using System.IO;

namespace Welvidor.BelviLix.API.V4
{
    /// <summary>
    /// Executes different kind of manual installations of BelviLix products like
    /// ducts, fittings, terminals and equipment.
    /// </summary>
    /// <remarks>
    /// The return status code describes the result of the operation or an error cause.
    /// </remarks>
    public interface IProductApi : V3.IProductApi
    {
        /// <summary>
        /// * Installs a product using the provided .qpd file as input
        /// </summary>
        /// <param name="qpdFile">Product data file content (XML). See qpdFile parameters in executed by timber 
        /// from BelviLix"%BelviLix Dir%\Tools\Timber\Qpd2Xml.exe" for output file details."/></param>
        /// <param name="productClass">Product class. Describe device type</param>
        /// <param name="deviceType">Device Device type. The exact device type name will vary in every BelviLix version. Check the installation manager to find device types supported by the BelviLix version in use. e.g.: terminal device type 'damper', fitting devices 'bend', 'reducer', etc. </param>
        /// <param name="productId">Product Id</param>
        /// <param name="xmlAttributes">Product data input from a custom application (XML format)</param>
        /// <param name="hideDialog">True: Product is not shown in a dialog</param>
        ///
        /// <returns>A status code describing the result of the operation.</returns>
        /// <remarks>
        /// The format of the qpd input stream can be generated from a qpd file.
        /// The format for describing the qpd file format will in the case of the 
        /// European variant be documented in BelviLixEuropeV_1_0_VariableMappingFromqpdFile_zzz.doc.
        ///input:
        ///opd filename = complete or degenerated path of .qpd file
        ///productClass = type of device
        ///deviceType = device type
        ///ouput:
        ///productId = unique product id
        ///</remarks>
        ApiStatusCode AddProductToDataset(MemoryStream qpdFile, int productClass, string deviceType, ref string productId, string xmlAttributes, bool hideDialog);

        /// <summary>
        /// * Starts the GUI installation process
        /// </summary>
        /// <param name="productClass">Product class. Describe device type</param>
        /// <param name="preSel">Name of productfamily or device type to be selected directly in the dialog. Valid values: "Ducting","Pipe"</param>
        /// <param name="preSel2">to be selected directly in the dialog e.g.: bend. Valid vaules: see devices in MCDucting.qpd, MCPiping.qpd, MCInstances.qpd</param>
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
        ApiStatusCode StartProductInstallation(int productClass, string preSel, string preSel2);
    }
}
