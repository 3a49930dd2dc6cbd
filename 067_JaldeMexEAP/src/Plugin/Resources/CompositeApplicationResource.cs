// The plug-in's message texts, in the form of the strongly typed resource class the files use; the texts are in
// CompositeApplicationResource.resx beside this file (the code base holds neither).
namespace JaldeMex.EAP.Plugin.Resources {
    /// <summary>
    /// Has only static members: a lazily built ResourceManager, an optional culture override, and
    /// one read-only property per resource entry that fetches its text at the moment it is read.
    /// </summary>
    public class CompositeApplicationResource {

        /// <summary>
        /// Null until the ResourceManager getter first runs; after that the same manager serves
        /// every property for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null unless Culture is assigned; GetString treats a null culture as the calling
        /// thread's current UI culture, so by default each thread gets text in its own UI language.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Internal, so no code outside this assembly can create an instance; none is needed, since
        /// every member is static.
        /// </summary>
        internal CompositeApplicationResource() {
        }

        /// <summary>
        /// Every string property goes through this getter, so the manager is built on the first
        /// message request rather than when the type loads.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The check takes no lock: two threads arriving first together may each build a
                // manager, the later assignment is the one stored, and every read after that
                // reuses it.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name has to equal the manifest name of the embedded resources in
                    // this type's assembly; if the class or namespace moves without the resources
                    // following, lookups throw because not even the neutral resource set can be
                    // found.
                    resourceMan = new global::System.Resources.ResourceManager("JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource", typeof(CompositeApplicationResource).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// A single static value shared by all threads: setting it changes the language of every
        /// later property read anywhere in the process, while strings already handed out stay as
        /// they were.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Assigning null goes back to following each thread's current UI culture.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each property passes its literal key and the override culture; the manager searches that
        /// culture, then its parent cultures, then the neutral resources, and returns null when
        /// none of them has the key.
        /// </summary>
        public static string Distribution_Circuit {
            get {
                return ResourceManager.GetString("Distribution_Circuit", resourceCulture);
            }
        }

        /// <summary>
        /// The key string must match the resource entry letter for letter, since lookups are
        /// case-sensitive by default; renaming the property leaves the lookup intact, but changing
        /// only the literal makes this return null.
        /// </summary>
        public static string FunctionalBlockName {
            get {
                return ResourceManager.GetString("FunctionalBlockName", resourceCulture);
            }
        }

        /// <summary>
        /// Nothing is cached in this class: every read repeats the lookup, so a change to Culture
        /// between two reads can give two different texts.
        /// </summary>
        public static string Incomer {
            get {
                return ResourceManager.GetString("Incomer", resourceCulture);
            }
        }

        /// <summary>
        /// The pre-production and production links are separate entries fetched the same way;
        /// choosing between them is left to the caller.
        /// </summary>
        public static string LoginPageLink_Preprod {
            get {
                return ResourceManager.GetString("LoginPageLink_Preprod", resourceCulture);
            }
        }

        /// <summary>
        /// For a non-neutral culture the manager looks in that culture's satellite assembly first
        /// and falls back to the neutral text when the entry is absent there.
        /// </summary>
        public static string LoginPageLink_Prod {
            get {
                return ResourceManager.GetString("LoginPageLink_Prod", resourceCulture);
            }
        }

        /// <summary>
        /// The text comes back unchanged; if it carries format placeholders, filling them is the
        /// caller's job.
        /// </summary>
        public static string Msg_ExcelbeingUsed {
            get {
                return ResourceManager.GetString("Msg_ExcelbeingUsed", resourceCulture);
            }
        }

        /// <summary>
        /// The manager keeps the resource sets it has loaded, so repeated reads under one culture
        /// do not reload the resources each time.
        /// </summary>
        public static string Msg_InvalidExcel {
            get {
                return ResourceManager.GetString("Msg_InvalidExcel", resourceCulture);
            }
        }

        /// <summary>
        /// Independent of resLoginSuccess: the two keys are separate entries, so editing or
        /// removing one leaves the other as it is.
        /// </summary>
        public static string Msg_LoginSuccess {
            get {
                return ResourceManager.GetString("Msg_LoginSuccess", resourceCulture);
            }
        }

        /// <summary>
        /// A separate entry from resNoInternet; each property resolves only its own key.
        /// </summary>
        public static string Msg_NoInternet {
            get {
                return ResourceManager.GetString("Msg_NoInternet", resourceCulture);
            }
        }

        /// <summary>
        /// If the entry under this key held a non-string object, GetString would throw
        /// InvalidOperationException instead of returning text.
        /// </summary>
        public static string Msg_PowerValidation {
            get {
                return ResourceManager.GetString("Msg_PowerValidation", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from resRegistrationRequired, which is read under its own key.
        /// </summary>
        public static string Msg_RegistrationRequired {
            get {
                return ResourceManager.GetString("Msg_RegistrationRequired", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from resValidationFailed; a missing entry for one of the two keys makes only
        /// that property return null.
        /// </summary>
        public static string Msg_ValidationFailed {
            get {
                return ResourceManager.GetString("Msg_ValidationFailed", resourceCulture);
            }
        }

        /// <summary>
        /// Handed out exactly as stored; this class does no check that the text forms a usable
        /// address.
        /// </summary>
        public static string Redirect_url {
            get {
                return ResourceManager.GetString("Redirect_url", resourceCulture);
            }
        }

        /// <summary>
        /// Keys here follow no single prefix (Msg_, res, and this one with neither); only the
        /// literal passed to GetString has to match the entry.
        /// </summary>
        public static string reEnterNumberOfLoads {
            get {
                return ResourceManager.GetString("reEnterNumberOfLoads", resourceCulture);
            }
        }

        /// <summary>
        /// The key keeps this exact spelling; changing the string literal alone breaks the link to
        /// the resource entry.
        /// </summary>
        public static string res0AlreadyExistis {
            get {
                return ResourceManager.GetString("res0AlreadyExistis", resourceCulture);
            }
        }

        /// <summary>
        /// Read under its own key, apart from resBlockDoesNotExistInThisDrawing and
        /// resBlockDoesNotExistInThisDrawing1.
        /// </summary>
        public static string res0BlockDoesNotExistIn1orInCurrentDrawing {
            get {
                return ResourceManager.GetString("res0BlockDoesNotExistIn1orInCurrentDrawing", resourceCulture);
            }
        }

        public static string res0IsNotTypeOf1 {
            get {
                return ResourceManager.GetString("res0IsNotTypeOf1", resourceCulture);
            }
        }

        /// <summary>
        /// A different key from resIsStoredInUnsupportedFileFormat, so the two entries are looked
        /// up and translated separately.
        /// </summary>
        public static string res0IsStoredInUnsupportedFileFormat {
            get {
                return ResourceManager.GetString("res0IsStoredInUnsupportedFileFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Like every property here it is static and has no setter, so callers can only read the
        /// text, never replace it at run time.
        /// </summary>
        public static string res0PolarityIsNotAllowedOnly1CanBeUsed {
            get {
                return ResourceManager.GetString("res0PolarityIsNotAllowedOnly1CanBeUsed", resourceCulture);
            }
        }

        public static string res0PropertyContainsInvalidXmlid {
            get {
                return ResourceManager.GetString("res0PropertyContainsInvalidXmlid", resourceCulture);
            }
        }

        public static string res0PropertyDoesNotExistsIn1 {
            get {
                return ResourceManager.GetString("res0PropertyDoesNotExistsIn1", resourceCulture);
            }
        }

        /// <summary>
        /// The getter has no side effect beyond creating the shared manager on the very first read
        /// of any property.
        /// </summary>
        public static string resAmbientTemperatureOfCablesInTheGround {
            get {
                return ResourceManager.GetString("resAmbientTemperatureOfCablesInTheGround", resourceCulture);
            }
        }

        public static string resAmbientTemperaturemustBeGreaterThanorLesserThan {
            get {
                return ResourceManager.GetString("resAmbientTemperaturemustBeGreaterThanorLesserThan", resourceCulture);
            }
        }

        public static string resAttributeEditFailed {
            get {
                return ResourceManager.GetString("resAttributeEditFailed", resourceCulture);
            }
        }

        public static string resAttributeIdNotDefinedInTheXmlConfig {
            get {
                return ResourceManager.GetString("resAttributeIdNotDefinedInTheXmlConfig", resourceCulture);
            }
        }

        /// <summary>
        /// This key and resBlockDoesNotExistInThisDrawing1 are two keys; each needs its own entry
        /// in the resource file.
        /// </summary>
        public static string resBlockDoesNotExistInThisDrawing {
            get {
                return ResourceManager.GetString("resBlockDoesNotExistInThisDrawing", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing digit is part of the key, so the entry in the resource file must carry it
        /// too.
        /// </summary>
        public static string resBlockDoesNotExistInThisDrawing1 {
            get {
                return ResourceManager.GetString("resBlockDoesNotExistInThisDrawing1", resourceCulture);
            }
        }

        public static string resBlockIsNotSupported {
            get {
                return ResourceManager.GetString("resBlockIsNotSupported", resourceCulture);
            }
        }

        public static string resBtsDistributionLengthValidation {
            get {
                return ResourceManager.GetString("resBtsDistributionLengthValidation", resourceCulture);
            }
        }

        public static string resBtsDistributionMustHaveAtLeastOneSourceToPerformCalculation {
            get {
                return ResourceManager.GetString("resBtsDistributionMustHaveAtLeastOneSourceToPerformCalculation", resourceCulture);
            }
        }

        public static string resBtsLengthValidation {
            get {
                return ResourceManager.GetString("resBtsLengthValidation", resourceCulture);
            }
        }

        public static string resBtsRiser {
            get {
                return ResourceManager.GetString("resBtsRiser", resourceCulture);
            }
        }

        public static string resBusbar {
            get {
                return ResourceManager.GetString("resBusbar", resourceCulture);
            }
        }

        /// <summary>
        /// This key and the next one differ only in Load and Source; each is looked up separately
        /// and needs its own entry.
        /// </summary>
        public static string resBusbarMustHaveAtLeastOneLoadToPerformCalculation {
            get {
                return ResourceManager.GetString("resBusbarMustHaveAtLeastOneLoadToPerformCalculation", resourceCulture);
            }
        }

        public static string resBusbarMustHaveAtLeastOneSourceToPerformCalculation {
            get {
                return ResourceManager.GetString("resBusbarMustHaveAtLeastOneSourceToPerformCalculation", resourceCulture);
            }
        }

        public static string resCB_Cable_Passive_Load {
            get {
                return ResourceManager.GetString("resCB_Cable_Passive_Load", resourceCulture);
            }
        }

        public static string resCablesUMax {
            get {
                return ResourceManager.GetString("resCablesUMax", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from resNcalculationFailed; the lookup never merges the two keys.
        /// </summary>
        public static string resCalculationFailed {
            get {
                return ResourceManager.GetString("resCalculationFailed", resourceCulture);
            }
        }

        public static string resCalculationReportExportFailed {
            get {
                return ResourceManager.GetString("resCalculationReportExportFailed", resourceCulture);
            }
        }

        public static string resCantsaveTheFileFileAlreadyOpenedByAnotheruser {
            get {
                return ResourceManager.GetString("resCantsaveTheFileFileAlreadyOpenedByAnotheruser", resourceCulture);
            }
        }

        public static string resComponentEditFailed {
            get {
                return ResourceManager.GetString("resComponentEditFailed", resourceCulture);
            }
        }

        public static string resComponentPropertyEditor {
            get {
                return ResourceManager.GetString("resComponentPropertyEditor", resourceCulture);
            }
        }

        /// <summary>
        /// Long keys are handled like short ones: the whole literal is the lookup name and must
        /// match in full.
        /// </summary>
        public static string resCosPhiShortCircuitmustbegreaterthanCosPhiShortCircuitminorlesserthanCosPhiShortCircuitmax {
            get {
                return ResourceManager.GetString("resCosPhiShortCircuitmustbegreaterthanCosPhiShortCircuitminorlesserthanCosPhiShortCircuitmax", resourceCulture);
            }
        }

        public static string resCosPhiratedmustbegreaterthanorlesserthan {
            get {
                return ResourceManager.GetString("resCosPhiratedmustbegreaterthanorlesserthan", resourceCulture);
            }
        }

        public static string resCouldNotGetTheCalculationServiceChannel {
            get {
                return ResourceManager.GetString("resCouldNotGetTheCalculationServiceChannel", resourceCulture);
            }
        }

        public static string resCurrentlyBusbarWithMultipleSourceIsNotSupported {
            get {
                return ResourceManager.GetString("resCurrentlyBusbarWithMultipleSourceIsNotSupported", resourceCulture);
            }
        }

        public static string resDefaultAmbientAirTemperature {
            get {
                return ResourceManager.GetString("resDefaultAmbientAirTemperature", resourceCulture);
            }
        }

        public static string resDefectInputObjectIsNull {
            get {
                return ResourceManager.GetString("resDefectInputObjectIsNull", resourceCulture);
            }
        }

        public static string resDeleteComponentCommandFailed {
            get {
                return ResourceManager.GetString("resDeleteComponentCommandFailed", resourceCulture);
            }
        }

        public static string resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax {
            get {
                return ResourceManager.GetString("resDeltaUMaxmustbegreaterthanDeltaUMaxminorlesserthanDeltaUMaxmax", resourceCulture);
            }
        }

        public static string resDeltaUmustbegreaterthanDeltaUMinlesserthanDeltaUMax {
            get {
                return ResourceManager.GetString("resDeltaUmustbegreaterthanDeltaUMinlesserthanDeltaUMax", resourceCulture);
            }
        }

        /// <summary>
        /// The deltauMax and deltauMin entries are read under separate keys.
        /// </summary>
        public static string resDeltauMaxmustbegreaterthanpermisibleLimit {
            get {
                return ResourceManager.GetString("resDeltauMaxmustbegreaterthanpermisibleLimit", resourceCulture);
            }
        }

        public static string resDeltauMinmustbelessthanpermisibleLimit {
            get {
                return ResourceManager.GetString("resDeltauMinmustbelessthanpermisibleLimit", resourceCulture);
            }
        }

        public static string resDoYouwanttoapplythisvaluetoallexistingcomponents {
            get {
                return ResourceManager.GetString("resDoYouwanttoapplythisvaluetoallexistingcomponents", resourceCulture);
            }
        }

        public static string resDoYouwanttoresetthevalues {
            get {
                return ResourceManager.GetString("resDoYouwanttoresetthevalues", resourceCulture);
            }
        }

        public static string resDoesNotHaveCorrespondingAttributeBlock {
            get {
                return ResourceManager.GetString("resDoesNotHaveCorrespondingAttributeBlock", resourceCulture);
            }
        }

        public static string resDoesNotHaveHandleSoIgnoredTheAttributeUpdate {
            get {
                return ResourceManager.GetString("resDoesNotHaveHandleSoIgnoredTheAttributeUpdate", resourceCulture);
            }
        }

        public static string resDownloadTemplatesFailed {
            get {
                return ResourceManager.GetString("resDownloadTemplatesFailed", resourceCulture);
            }
        }

        public static string resDuplicateComponentName0 {
            get {
                return ResourceManager.GetString("resDuplicateComponentName0", resourceCulture);
            }
        }

        /// <summary>
        /// The key spelling here is exactly as written; any edit to the resource entry name has to
        /// follow it, or the property returns null.
        /// </summary>
        public static string resDwgFile0DoesNotExits {
            get {
                return ResourceManager.GetString("resDwgFile0DoesNotExits", resourceCulture);
            }
        }

        public static string resEcodialDesktopExportFailed {
            get {
                return ResourceManager.GetString("resEcodialDesktopExportFailed", resourceCulture);
            }
        }

        public static string resEcodialPluginCUIXFileWasUpgradedToLatestVersionRestartTheAutoCADToReflectTheChanges {
            get {
                return ResourceManager.GetString("resEcodialPluginCUIXFileWasUpgradedToLatestVersionRestartTheAutoCADToReflectTheChanges", resourceCulture);
            }
        }

        public static string resEcorealConfigureWarningMessage {
            get {
                return ResourceManager.GetString("resEcorealConfigureWarningMessage", resourceCulture);
            }
        }

        public static string resEcorealXlReportHasBeenGeneratedSuccessfully {
            get {
                return ResourceManager.GetString("resEcorealXlReportHasBeenGeneratedSuccessfully", resourceCulture);
            }
        }

        public static string resEmergency_Generator {
            get {
                return ResourceManager.GetString("resEmergency_Generator", resourceCulture);
            }
        }

        public static string resEntertypeofLoad {
            get {
                return ResourceManager.GetString("resEntertypeofLoad", resourceCulture);
            }
        }

        public static string resEntertypeofSource {
            get {
                return ResourceManager.GetString("resEntertypeofSource", resourceCulture);
            }
        }

        public static string resEntityWasErased {
            get {
                return ResourceManager.GetString("resEntityWasErased", resourceCulture);
            }
        }

        public static string resErrorWhileUpdatingToPLM {
            get {
                return ResourceManager.GetString("resErrorWhileUpdatingToPLM", resourceCulture);
            }
        }

        public static string resExportCancelled {
            get {
                return ResourceManager.GetString("resExportCancelled", resourceCulture);
            }
        }

        /// <summary>
        /// A separate key from resExportFailed; callers choosing between them choose between two
        /// independent entries.
        /// </summary>
        public static string resExportElvFailed {
            get {
                return ResourceManager.GetString("resExportElvFailed", resourceCulture);
            }
        }

        public static string resExportFailed {
            get {
                return ResourceManager.GetString("resExportFailed", resourceCulture);
            }
        }

        public static string resExporteacFile {
            get {
                return ResourceManager.GetString("resExporteacFile", resourceCulture);
            }
        }

        public static string resExportedTo0EacFile {
            get {
                return ResourceManager.GetString("resExportedTo0EacFile", resourceCulture);
            }
        }

        public static string resExportingPleaseWait {
            get {
                return ResourceManager.GetString("resExportingPleaseWait", resourceCulture);
            }
        }

        public static string resFeederDistributionValidationMessage {
            get {
                return ResourceManager.GetString("resFeederDistributionValidationMessage", resourceCulture);
            }
        }

        public static string resFile0DoesNotExistsRunTheCalculationAndViewTheFoliotageReport {
            get {
                return ResourceManager.GetString("resFile0DoesNotExistsRunTheCalculationAndViewTheFoliotageReport", resourceCulture);
            }
        }

        public static string resFileAlreadyExists {
            get {
                return ResourceManager.GetString("resFileAlreadyExists", resourceCulture);
            }
        }

        public static string resFileDoesNotExist {
            get {
                return ResourceManager.GetString("resFileDoesNotExist", resourceCulture);
            }
        }

        public static string resFileIsNotSupported {
            get {
                return ResourceManager.GetString("resFileIsNotSupported", resourceCulture);
            }
        }

        public static string resFoliotageReportFailed {
            get {
                return ResourceManager.GetString("resFoliotageReportFailed", resourceCulture);
            }
        }

        /// <summary>
        /// This key and the longer one after it are distinct entries, so each can be worded and
        /// translated on its own.
        /// </summary>
        public static string resGeneratorIsUndersizedTheSelectedGeneratorkVAIsLowerThanTheRequiredRating {
            get {
                return ResourceManager.GetString("resGeneratorIsUndersizedTheSelectedGeneratorkVAIsLowerThanTheRequiredRating", resourceCulture);
            }
        }

        public static string resGeneratorIsUndersizedTheSelectedGeneratorkVAIsLowerThanTheRequiredRatingPluginSelectedTheHighestPowerRatingAvailableInTheCatalogue {
            get {
                return ResourceManager.GetString("resGeneratorIsUndersizedTheSelectedGeneratorkVAIsLowerThanTheRequiredRatingPluginSelectedTheHighestPowerRatingAvailableInTheCatalogue", resourceCulture);
            }
        }

        public static string resGenericLoad {
            get {
                return ResourceManager.GetString("resGenericLoad", resourceCulture);
            }
        }

        public static string resHorizontalBts {
            get {
                return ResourceManager.GetString("resHorizontalBts", resourceCulture);
            }
        }

        public static string resIK1MinmustbegreaterthanIK1MinminorlesserthanIK1Minmax {
            get {
                return ResourceManager.GetString("resIK1MinmustbegreaterthanIK1MinminorlesserthanIK1Minmax", resourceCulture);
            }
        }

        public static string resIK3MaxmustbegreaterthanIK3MaxminorlesserthanIK3Maxmax {
            get {
                return ResourceManager.GetString("resIK3MaxmustbegreaterthanIK3MaxminorlesserthanIK3Maxmax", resourceCulture);
            }
        }

        public static string resId0Handle1Attid2Terminal3 {
            get {
                return ResourceManager.GetString("resId0Handle1Attid2Terminal3", resourceCulture);
            }
        }

        public static string resIfmustbegreaterthanIfminorlesserthanIfmax {
            get {
                return ResourceManager.GetString("resIfmustbegreaterthanIfminorlesserthanIfmax", resourceCulture);
            }
        }

        public static string resImportExcelFailed {
            get {
                return ResourceManager.GetString("resImportExcelFailed", resourceCulture);
            }
        }

        public static string resInvalidComponentConnection {
            get {
                return ResourceManager.GetString("resInvalidComponentConnection", resourceCulture);
            }
        }

        public static string resInvalidNetworkConnection {
            get {
                return ResourceManager.GetString("resInvalidNetworkConnection", resourceCulture);
            }
        }

        public static string resInvalidStretchOperation {
            get {
                return ResourceManager.GetString("resInvalidStretchOperation", resourceCulture);
            }
        }

        public static string resIsAlreadyOpenedByDifferentApplication {
            get {
                return ResourceManager.GetString("resIsAlreadyOpenedByDifferentApplication", resourceCulture);
            }
        }

        public static string resIsAnInvalidDirectoryName {
            get {
                return ResourceManager.GetString("resIsAnInvalidDirectoryName", resourceCulture);
            }
        }

        public static string resIsAnInvalidProjectFileExtension {
            get {
                return ResourceManager.GetString("resIsAnInvalidProjectFileExtension", resourceCulture);
            }
        }

        public static string resIsNotSupportedInViewmodelfactory {
            get {
                return ResourceManager.GetString("resIsNotSupportedInViewmodelfactory", resourceCulture);
            }
        }

        public static string resIsNotSupportedNetcomponent {
            get {
                return ResourceManager.GetString("resIsNotSupportedNetcomponent", resourceCulture);
            }
        }

        public static string resIsStoredInUnsupportedFileFormat {
            get {
                return ResourceManager.GetString("resIsStoredInUnsupportedFileFormat", resourceCulture);
            }
        }

        public static string resKumustbegreaterthanorlesserthan {
            get {
                return ResourceManager.GetString("resKumustbegreaterthanorlesserthan", resourceCulture);
            }
        }

        /// <summary>
        /// resLV_Source and resMV_Source are separate keys read the same way.
        /// </summary>
        public static string resLV_Source {
            get {
                return ResourceManager.GetString("resLV_Source", resourceCulture);
            }
        }

        public static string resLengthmustbegreaterthanLenminorlesserthanLenmax {
            get {
                return ResourceManager.GetString("resLengthmustbegreaterthanLenminorlesserthanLenmax", resourceCulture);
            }
        }

        public static string resLetItPass {
            get {
                return ResourceManager.GetString("resLetItPass", resourceCulture);
            }
        }

        public static string resLighting {
            get {
                return ResourceManager.GetString("resLighting", resourceCulture);
            }
        }

        public static string resLoadListReportExportFailed {
            get {
                return ResourceManager.GetString("resLoadListReportExportFailed", resourceCulture);
            }
        }

        public static string resLoadListReportHasBbeenGeneratedSuccessfully {
            get {
                return ResourceManager.GetString("resLoadListReportHasBbeenGeneratedSuccessfully", resourceCulture);
            }
        }

        /// <summary>
        /// Under a culture whose resources lack this key, the read yields the neutral text, not
        /// null, as long as the neutral resources have it.
        /// </summary>
        public static string resLoginSuccess {
            get {
                return ResourceManager.GetString("resLoginSuccess", resourceCulture);
            }
        }

        public static string resLvCapacitorBank {
            get {
                return ResourceManager.GetString("resLvCapacitorBank", resourceCulture);
            }
        }

        public static string resMV_Source {
            get {
                return ResourceManager.GetString("resMV_Source", resourceCulture);
            }
        }

        public static string resMotor {
            get {
                return ResourceManager.GetString("resMotor", resourceCulture);
            }
        }

        public static string resMulticore {
            get {
                return ResourceManager.GetString("resMulticore", resourceCulture);
            }
        }

        public static string resName {
            get {
                return ResourceManager.GetString("resName", resourceCulture);
            }
        }

        public static string resNameCannotBeNullOrEmpty {
            get {
                return ResourceManager.GetString("resNameCannotBeNullOrEmpty", resourceCulture);
            }
        }

        public static string resNbrofcircuitsmustbeawholenumber {
            get {
                return ResourceManager.GetString("resNbrofcircuitsmustbeawholenumber", resourceCulture);
            }
        }

        public static string resNbrofcircuitsmustbegreaterthan0orlessthan20 {
            get {
                return ResourceManager.GetString("resNbrofcircuitsmustbegreaterthan0orlessthan20", resourceCulture);
            }
        }

        /// <summary>
        /// resNcalculatingPleaseWait, resNcalculationFailed and resNcalculationSuccessful each map
        /// to their own entry.
        /// </summary>
        public static string resNcalculatingPleaseWait {
            get {
                return ResourceManager.GetString("resNcalculatingPleaseWait", resourceCulture);
            }
        }

        public static string resNcalculationFailed {
            get {
                return ResourceManager.GetString("resNcalculationFailed", resourceCulture);
            }
        }

        public static string resNcalculationSuccessful {
            get {
                return ResourceManager.GetString("resNcalculationSuccessful", resourceCulture);
            }
        }

        public static string resNclickStartingLocationOfTheBusbar {
            get {
                return ResourceManager.GetString("resNclickStartingLocationOfTheBusbar", resourceCulture);
            }
        }

        public static string resNetworkHasErrorsRunTheNetworkValidationToCheckTheErrors {
            get {
                return ResourceManager.GetString("resNetworkHasErrorsRunTheNetworkValidationToCheckTheErrors", resourceCulture);
            }
        }

        public static string resNetworkIsInValid {
            get {
                return ResourceManager.GetString("resNetworkIsInValid", resourceCulture);
            }
        }

        public static string resNetworkPollutionmustbeEqualorlesserthan {
            get {
                return ResourceManager.GetString("resNetworkPollutionmustbeEqualorlesserthan", resourceCulture);
            }
        }

        public static string resNetworkValidationFailed {
            get {
                return ResourceManager.GetString("resNetworkValidationFailed", resourceCulture);
            }
        }

        public static string resNeutralFileSuccessfullyConvertedToCadmodelsAt {
            get {
                return ResourceManager.GetString("resNeutralFileSuccessfullyConvertedToCadmodelsAt", resourceCulture);
            }
        }

        public static string resNewProjectFailed {
            get {
                return ResourceManager.GetString("resNewProjectFailed", resourceCulture);
            }
        }

        public static string resNnetworkIsValid {
            get {
                return ResourceManager.GetString("resNnetworkIsValid", resourceCulture);
            }
        }

        public static string resNoAssetProjectOpenedToCalculate {
            get {
                return ResourceManager.GetString("resNoAssetProjectOpenedToCalculate", resourceCulture);
            }
        }

        /// <summary>
        /// When the neutral resources cannot be found at all, this read throws
        /// MissingManifestResourceException rather than returning null.
        /// </summary>
        public static string resNoInternet {
            get {
                return ResourceManager.GetString("resNoInternet", resourceCulture);
            }
        }

        public static string resNoNetworksFoundInThisDrawingToCalculate {
            get {
                return ResourceManager.GetString("resNoNetworksFoundInThisDrawingToCalculate", resourceCulture);
            }
        }

        public static string resNonUniform {
            get {
                return ResourceManager.GetString("resNonUniform", resourceCulture);
            }
        }

        /// <summary>
        /// This key and resNormallynonlinearloadhasnonnullTHDIpleasecheck are separate entries
        /// looked up independently.
        /// </summary>
        public static string resNormallyWithTHDI0theLoadShouldBeNonLinearPleaseCheck {
            get {
                return ResourceManager.GetString("resNormallyWithTHDI0theLoadShouldBeNonLinearPleaseCheck", resourceCulture);
            }
        }

        public static string resNormallynonlinearloadhasnonnullTHDIpleasecheck {
            get {
                return ResourceManager.GetString("resNormallynonlinearloadhasnonnullTHDIpleasecheck", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from resSelectedInvalidEntitySelectTheComponentBlock; each key resolves on its
        /// own.
        /// </summary>
        public static string resNselectedInvalidEntity {
            get {
                return ResourceManager.GetString("resNselectedInvalidEntity", resourceCulture);
            }
        }

        public static string resOpenProjectFailed {
            get {
                return ResourceManager.GetString("resOpenProjectFailed", resourceCulture);
            }
        }

        public static string resOpenTheSLDAssetAndThenImportTheExcel {
            get {
                return ResourceManager.GetString("resOpenTheSLDAssetAndThenImportTheExcel", resourceCulture);
            }
        }

        public static string resPEincluded {
            get {
                return ResourceManager.GetString("resPEincluded", resourceCulture);
            }
        }

        public static string resParallelSourceAttributeMismatch {
            get {
                return ResourceManager.GetString("resParallelSourceAttributeMismatch", resourceCulture);
            }
        }

        public static string resPathIsInvalid {
            get {
                return ResourceManager.GetString("resPathIsInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// Each placement-failure message in this run of properties has its own key, so adding
        /// another one means adding both a resource entry and a property.
        /// </summary>
        public static string resPlacementOfCapacitorFailed {
            get {
                return ResourceManager.GetString("resPlacementOfCapacitorFailed", resourceCulture);
            }
        }

        public static string resPlacementOfGeneratorFailed {
            get {
                return ResourceManager.GetString("resPlacementOfGeneratorFailed", resourceCulture);
            }
        }

        public static string resPlacementOfInterSectionBunchFailed {
            get {
                return ResourceManager.GetString("resPlacementOfInterSectionBunchFailed", resourceCulture);
            }
        }

        public static string resPlacementOfLvsourceFailed {
            get {
                return ResourceManager.GetString("resPlacementOfLvsourceFailed", resourceCulture);
            }
        }

        public static string resPlacementOfMvsourceFailed {
            get {
                return ResourceManager.GetString("resPlacementOfMvsourceFailed", resourceCulture);
            }
        }

        public static string resPlacementOfPassiveLoadFailed {
            get {
                return ResourceManager.GetString("resPlacementOfPassiveLoadFailed", resourceCulture);
            }
        }

        public static string resPlacementOfSocketLoadFailed {
            get {
                return ResourceManager.GetString("resPlacementOfSocketLoadFailed", resourceCulture);
            }
        }

        public static string resPlacementOfSwitchboardFailed {
            get {
                return ResourceManager.GetString("resPlacementOfSwitchboardFailed", resourceCulture);
            }
        }

        public static string resPleaseOpenTheProject {
            get {
                return ResourceManager.GetString("resPleaseOpenTheProject", resourceCulture);
            }
        }

        public static string resPluginProjectIsPointingToNullValue {
            get {
                return ResourceManager.GetString("resPluginProjectIsPointingToNullValue", resourceCulture);
            }
        }

        public static string resPreviousComponentIsErasedReRunTheComponentEditor {
            get {
                return ResourceManager.GetString("resPreviousComponentIsErasedReRunTheComponentEditor", resourceCulture);
            }
        }

        public static string resPrmustbegreaterthan0orlessthan3150kW {
            get {
                return ResourceManager.GetString("resPrmustbegreaterthan0orlessthan3150kW", resourceCulture);
            }
        }

        public static string resProjectmigrationfailed {
            get {
                return ResourceManager.GetString("resProjectmigrationfailed", resourceCulture);
            }
        }

        public static string resProjectparameterCommandFailed {
            get {
                return ResourceManager.GetString("resProjectparameterCommandFailed", resourceCulture);
            }
        }

        public static string resRamustbegreaterthanRaminorlesserthanRamax {
            get {
                return ResourceManager.GetString("resRamustbegreaterthanRaminorlesserthanRamax", resourceCulture);
            }
        }

        public static string resRatedCurrentmustbegreaterthanRatedCurrentMinlesserthanRatedCurrentMax {
            get {
                return ResourceManager.GetString("resRatedCurrentmustbegreaterthanRatedCurrentMinlesserthanRatedCurrentMax", resourceCulture);
            }
        }

        /// <summary>
        /// resRbmustbegreaterthanRbminorlesserthanRbmax and resRbmustbegreatethan are separate
        /// entries; neither falls back to the other.
        /// </summary>
        public static string resRbmustbegreaterthanRbminorlesserthanRbmax {
            get {
                return ResourceManager.GetString("resRbmustbegreaterthanRbminorlesserthanRbmax", resourceCulture);
            }
        }

        public static string resRbmustbegreatethan {
            get {
                return ResourceManager.GetString("resRbmustbegreatethan", resourceCulture);
            }
        }

        public static string resReactivePowerThresholdAboveWhichPowerFactorCorrectionIsRequired {
            get {
                return ResourceManager.GetString("resReactivePowerThresholdAboveWhichPowerFactorCorrectionIsRequired", resourceCulture);
            }
        }

        public static string resRecalculatingForReportPleaseWait {
            get {
                return ResourceManager.GetString("resRecalculatingForReportPleaseWait", resourceCulture);
            }
        }

        public static string resRegistrationRequired {
            get {
                return ResourceManager.GetString("resRegistrationRequired", resourceCulture);
            }
        }

        public static string resReportGeneratedTo0WordDocumentFile {
            get {
                return ResourceManager.GetString("resReportGeneratedTo0WordDocumentFile", resourceCulture);
            }
        }

        public static string resReportGeneratingFailed {
            get {
                return ResourceManager.GetString("resReportGeneratingFailed", resourceCulture);
            }
        }

        public static string resRevertStretchOperation {
            get {
                return ResourceManager.GetString("resRevertStretchOperation", resourceCulture);
            }
        }

        public static string resRunTheCalculationToViewTheFoliotageReport {
            get {
                return ResourceManager.GetString("resRunTheCalculationToViewTheFoliotageReport", resourceCulture);
            }
        }

        public static string resSLDTemplateFileDoesNotExists {
            get {
                return ResourceManager.GetString("resSLDTemplateFileDoesNotExists", resourceCulture);
            }
        }

        public static string resSLD_Palette {
            get {
                return ResourceManager.GetString("resSLD_Palette", resourceCulture);
            }
        }

        public static string resSaveProjectFailed {
            get {
                return ResourceManager.GetString("resSaveProjectFailed", resourceCulture);
            }
        }

        public static string resSelectAnotherProduct {
            get {
                return ResourceManager.GetString("resSelectAnotherProduct", resourceCulture);
            }
        }

        /// <summary>
        /// The prompts to copy, delete, move and stretch a component are four separate keys, each
        /// fetched the same way.
        /// </summary>
        public static string resSelectComponentToCopy {
            get {
                return ResourceManager.GetString("resSelectComponentToCopy", resourceCulture);
            }
        }

        public static string resSelectComponentToDelete {
            get {
                return ResourceManager.GetString("resSelectComponentToDelete", resourceCulture);
            }
        }

        public static string resSelectComponentToMove {
            get {
                return ResourceManager.GetString("resSelectComponentToMove", resourceCulture);
            }
        }

        public static string resSelectComponentToStretch {
            get {
                return ResourceManager.GetString("resSelectComponentToStretch", resourceCulture);
            }
        }

        public static string resSelectTheSwithboard {
            get {
                return ResourceManager.GetString("resSelectTheSwithboard", resourceCulture);
            }
        }

        public static string resSelectaPoint {
            get {
                return ResourceManager.GetString("resSelectaPoint", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from the resSelectedInvalidEntitySelectTheComponentBlock key that follows.
        /// </summary>
        public static string resSelectedComponentIsInvalid {
            get {
                return ResourceManager.GetString("resSelectedComponentIsInvalid", resourceCulture);
            }
        }

        public static string resSelectedInvalidEntitySelectTheComponentBlock {
            get {
                return ResourceManager.GetString("resSelectedInvalidEntitySelectTheComponentBlock", resourceCulture);
            }
        }

        public static string resSinglecore {
            get {
                return ResourceManager.GetString("resSinglecore", resourceCulture);
            }
        }

        public static string resSocket {
            get {
                return ResourceManager.GetString("resSocket", resourceCulture);
            }
        }

        public static string resSourceCannotConnectDirectlyToDistributionBTS {
            get {
                return ResourceManager.GetString("resSourceCannotConnectDirectlyToDistributionBTS", resourceCulture);
            }
        }

        public static string resStretchCommandFailed {
            get {
                return ResourceManager.GetString("resStretchCommandFailed", resourceCulture);
            }
        }

        public static string resStretchOperationCanceled {
            get {
                return ResourceManager.GetString("resStretchOperationCanceled", resourceCulture);
            }
        }

        public static string resStretchingTheSelectedComponent {
            get {
                return ResourceManager.GetString("resStretchingTheSelectedComponent", resourceCulture);
            }
        }

        public static string resSystemEarthingFor0IsNotCompatibleWithTheUpsteamSystemEarthing1 {
            get {
                return ResourceManager.GetString("resSystemEarthingFor0IsNotCompatibleWithTheUpsteamSystemEarthing1", resourceCulture);
            }
        }

        public static string resTargetPF {
            get {
                return ResourceManager.GetString("resTargetPF", resourceCulture);
            }
        }

        public static string resTemplateFileDoesNotExist {
            get {
                return ResourceManager.GetString("resTemplateFileDoesNotExist", resourceCulture);
            }
        }

        public static string resTheCalculationEngineServiceIsNotAvailable {
            get {
                return ResourceManager.GetString("resTheCalculationEngineServiceIsNotAvailable", resourceCulture);
            }
        }

        /// <summary>
        /// The SKQmax and SKQmin variants are separate keys; the lookup never maps one onto the
        /// other.
        /// </summary>
        public static string resTheEnteredValueisLesserThanMinimumValueForSKQmax {
            get {
                return ResourceManager.GetString("resTheEnteredValueisLesserThanMinimumValueForSKQmax", resourceCulture);
            }
        }

        public static string resTheEnteredValueisLesserThanMinimumValueForSKQmin {
            get {
                return ResourceManager.GetString("resTheEnteredValueisLesserThanMinimumValueForSKQmin", resourceCulture);
            }
        }

        public static string resTheInstallationDoesNotReqirePowerFactorCorrection {
            get {
                return ResourceManager.GetString("resTheInstallationDoesNotReqirePowerFactorCorrection", resourceCulture);
            }
        }

        /// <summary>
        /// Paired with the next property, which is read under a separate key.
        /// </summary>
        public static string resTheProjectIsAlreadyStoredWithCurrentVersionOfEcodialPluginUseTheEcodialOpenProjectOptionToWorkWith {
            get {
                return ResourceManager.GetString("resTheProjectIsAlreadyStoredWithCurrentVersionOfEcodialPluginUseTheEcodialOpenProjectOptionToWorkWith", resourceCulture);
            }
        }

        public static string resTheProjectIsStoredWithEarlierVersionOfEcodialPluginCreateNewProjectAndUseTheEcodialMigrateProjectOptionToUpgradeit {
            get {
                return ResourceManager.GetString("resTheProjectIsStoredWithEarlierVersionOfEcodialPluginCreateNewProjectAndUseTheEcodialMigrateProjectOptionToUpgradeit", resourceCulture);
            }
        }

        /// <summary>
        /// The Ik3Min and Ik3Max entries are separate keys.
        /// </summary>
        public static string resTheenteredvalueisgreaterthanthepermissiblelimit20forIk3Min {
            get {
                return ResourceManager.GetString("resTheenteredvalueisgreaterthanthepermissiblelimit20forIk3Min", resourceCulture);
            }
        }

        public static string resTheenteredvalueisgreaterthanthepermissiblelimit55forIk3Max {
            get {
                return ResourceManager.GetString("resTheenteredvalueisgreaterthanthepermissiblelimit55forIk3Max", resourceCulture);
            }
        }

        public static string resThevalueofSkQmaxislesserthanSkQmin {
            get {
                return ResourceManager.GetString("resThevalueofSkQmaxislesserthanSkQmin", resourceCulture);
            }
        }

        /// <summary>
        /// Three transformer messages follow, under three separate keys.
        /// </summary>
        public static string resTransformerIsUndersizedTheSelectedTransformerkVAIsLowerThanTheRequiredRating {
            get {
                return ResourceManager.GetString("resTransformerIsUndersizedTheSelectedTransformerkVAIsLowerThanTheRequiredRating", resourceCulture);
            }
        }

        public static string resTransformerIsUndersizedTheSelectedTransformerkVAIsLowerThanTheRequiredRatingPluginSelectedTheHighestPowerRatingAvailableInTheCatalogue {
            get {
                return ResourceManager.GetString("resTransformerIsUndersizedTheSelectedTransformerkVAIsLowerThanTheRequiredRatingPluginSelectedTheHighestPowerRatingAvailableInTheCatalogue", resourceCulture);
            }
        }

        public static string resTransformerUndersizedNoTransformerIsPowerfulEnoughToSupplyTheRequiredRatingUsingTheSelectedTechnologyEcodialSectedTheHighestPowerRatingAvailableInTheCatalogue {
            get {
                return ResourceManager.GetString("resTransformerUndersizedNoTransformerIsPowerfulEnoughToSupplyTheRequiredRatingUsingTheSelectedTechnologyEcodialSectedTheHighestPowerRatingAvailableInTheCatalogue", resourceCulture);
            }
        }

        public static string resTypeIsNotSupportedAtMainBusbar {
            get {
                return ResourceManager.GetString("resTypeIsNotSupportedAtMainBusbar", resourceCulture);
            }
        }

        public static string resTypeIsNotSupportedInSubDistributionNetwork {
            get {
                return ResourceManager.GetString("resTypeIsNotSupportedInSubDistributionNetwork", resourceCulture);
            }
        }

        public static string resUnabletoPlaceErrorandWarningsignblock {
            get {
                return ResourceManager.GetString("resUnabletoPlaceErrorandWarningsignblock", resourceCulture);
            }
        }

        public static string resUpdateAttributeFailedFor0 {
            get {
                return ResourceManager.GetString("resUpdateAttributeFailedFor0", resourceCulture);
            }
        }

        public static string resValidationFailed {
            get {
                return ResourceManager.GetString("resValidationFailed", resourceCulture);
            }
        }

        /// <summary>
        /// The greater-than and less-than forms are separate entries.
        /// </summary>
        public static string resValueOutsideAuthorisedRangeTheEnteredValue1IsGreaterThanThePermissibleLimit {
            get {
                return ResourceManager.GetString("resValueOutsideAuthorisedRangeTheEnteredValue1IsGreaterThanThePermissibleLimit", resourceCulture);
            }
        }

        public static string resValueOutsideAuthorisedRangeTheEnteredValue1IsLessThanThePermissibleLimit {
            get {
                return ResourceManager.GetString("resValueOutsideAuthorisedRangeTheEnteredValue1IsLessThanThePermissibleLimit", resourceCulture);
            }
        }

        public static string resViewNetworkDefectsFailed {
            get {
                return ResourceManager.GetString("resViewNetworkDefectsFailed", resourceCulture);
            }
        }

        /// <summary>
        /// resX0dmustbegreaterthan, resX1dmustbegreaterthan and resXdmustbegreaterthan differ by
        /// one or two characters, so a slip in any literal reads the wrong entry or none.
        /// </summary>
        public static string resX0dmustbegreaterthan {
            get {
                return ResourceManager.GetString("resX0dmustbegreaterthan", resourceCulture);
            }
        }

        public static string resX1dmustbegreaterthan {
            get {
                return ResourceManager.GetString("resX1dmustbegreaterthan", resourceCulture);
            }
        }

        public static string resXdmustbegreaterthan {
            get {
                return ResourceManager.GetString("resXdmustbegreaterthan", resourceCulture);
            }
        }

        public static string resXmlReadingException {
            get {
                return ResourceManager.GetString("resXmlReadingException", resourceCulture);
            }
        }

        public static string resYouCannotAddCapacitorBankToDistributionBTS {
            get {
                return ResourceManager.GetString("resYouCannotAddCapacitorBankToDistributionBTS", resourceCulture);
            }
        }

        public static string resYouCannotAddNewCapacitorBankToTheseBusbarOnlyOneCapacitorBankIsAllowed {
            get {
                return ResourceManager.GetString("resYouCannotAddNewCapacitorBankToTheseBusbarOnlyOneCapacitorBankIsAllowed", resourceCulture);
            }
        }

        public static string resYouCannotAddaCapacitorBankToBusbarsThatAreNotConnectedToSource {
            get {
                return ResourceManager.GetString("resYouCannotAddaCapacitorBankToBusbarsThatAreNotConnectedToSource", resourceCulture);
            }
        }

        public static string resYouCannotConnectThisFeederCircuitWithDistributionBTS {
            get {
                return ResourceManager.GetString("resYouCannotConnectThisFeederCircuitWithDistributionBTS", resourceCulture);
            }
        }

        /// <summary>
        /// Keys here mix lower- and upper-case starts; because matching is case-sensitive by
        /// default, the case of each literal counts.
        /// </summary>
        public static string rescheckIfloadIsStillaNonLinearLoad {
            get {
                return ResourceManager.GetString("rescheckIfloadIsStillaNonLinearLoad", resourceCulture);
            }
        }

        public static string rescopyComponentCommandFailed {
            get {
                return ResourceManager.GetString("rescopyComponentCommandFailed", resourceCulture);
            }
        }

        public static string resdrawingGeneratedSuccessfully {
            get {
                return ResourceManager.GetString("resdrawingGeneratedSuccessfully", resourceCulture);
            }
        }

        public static string resmoveComponentCommandFailed {
            get {
                return ResourceManager.GetString("resmoveComponentCommandFailed", resourceCulture);
            }
        }

        public static string resnetworkDrawComponentCommandFailed {
            get {
                return ResourceManager.GetString("resnetworkDrawComponentCommandFailed", resourceCulture);
            }
        }

        public static string resnselectComponentToEdit {
            get {
                return ResourceManager.GetString("resnselectComponentToEdit", resourceCulture);
            }
        }

        /// <summary>
        /// Read like the rest: literal key, shared manager, and the override culture or the
        /// thread's UI culture.
        /// </summary>
        public static string respkrtMaxmustbegreaterthanpermisibleLimit {
            get {
                return ResourceManager.GetString("respkrtMaxmustbegreaterthanpermisibleLimit", resourceCulture);
            }
        }

        public static string resprojectnameIsPointingToTheNullValue {
            get {
                return ResourceManager.GetString("resprojectnameIsPointingToTheNullValue", resourceCulture);
            }
        }

        /// <summary>
        /// The thdi3 max and min entries are separate keys.
        /// </summary>
        public static string resthdi3MaxmustbegreaterthanpermisibleLimit {
            get {
                return ResourceManager.GetString("resthdi3MaxmustbegreaterthanpermisibleLimit", resourceCulture);
            }
        }

        public static string resthdi3MinmustbelessthanpermisibleLimit {
            get {
                // A key with no entry in any searched resource set makes this return null rather
                // than throw, so callers receive null text.
                return ResourceManager.GetString("resthdi3MinmustbelessthanpermisibleLimit", resourceCulture);
            }
        }
    }
}
