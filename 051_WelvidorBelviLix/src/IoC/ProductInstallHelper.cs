/*
 * Listens on the default messenger for three kinds of message. Operation-area arrangement messages
 * update the operation area shown for the arranged instance. Parameter-config messages apply a
 * merge configuration to a document's elements. Product-selection messages send a telemetry record
 * with the product's manufacturer, code and part class name. The static constructor builds the
 * single instance, and that instance's constructor does all the registrations. The
 * ShowOperationArea helper needs the active add-in's UI application, so it is created at once or
 * on the add-in's initialization event, and until then operation-area messages have no effect.
 */
using Welvidor.BelviLix.Features.General.OperationArea;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Geometry.OperationArea;
using Welvidor.BelviLix.Features.Common;
using Welvidor.BelviLix.Features.Piping;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Telemetry;
using Welvidor.RevitAPI.Element;
using Welvidor.WPFAPI.Message;
using System;

namespace Welvidor.BelviLix.IoC
{
	public sealed class ProductInstallHelper
	{
		private static ProductInstallHelper instance;

		private ShowOperationArea showOpArea;

		/// <summary>
		/// Runs once per AppDomain, the first time the type is used, so the messenger registrations
		/// are made once.
		/// </summary>
		static ProductInstallHelper()
		{
			ProductInstallHelper.instance = new ProductInstallHelper();
		}

		private ProductInstallHelper()
		{
			using (new MTraceFunc("ProductInstallHelper.ctor"))
			{
				// Both branches below use this handler, so the helper is set up the same way, with
				// IgnoreUnBoundEnabled off, whether it is created now or later.
				EventHandler initialize = (object sender, EventArgs args) =>
				{
					showOpArea = new ShowOperationArea(RALBERENInteropModule.activeAddIn.UIApp)
					{
						IgnoreUnBoundEnabled = false
					};
				};
				// While no add-in is active, creation waits for applicationInitialized, and the
				// handler reads activeAddIn again when it fires.
				if (RALBERENInteropModule.activeAddIn == null)
				{
					MTrace.WriteLine(MTrace.Note, "Subscribe to event RALBERENInteropModule.applicationInitialized");
					RALBERENInteropModule.applicationInitialized += initialize;
				}
				else
				{
					MTrace.WriteLine(MTrace.Note, "Directly initialize");
					initialize(RALBERENInteropModule.activeAddIn, EventArgs.Empty);
				}
				Messenger.Default.Register<GenericMessage<OperationAreaArrangement>>(this, new Action<GenericMessage<OperationAreaArrangement>>(this.OnOperationAreaArrangement));
				Messenger.Default.Register<GenericMessage<Tuple<Document, IElementProvider, CRevParameterConfig>>>(this, new Action<GenericMessage<Tuple<Document, IElementProvider, CRevParameterConfig>>>(this.OnMergeParameterConfig));
				Messenger.Default.Register<GenericMessage<Tuple<Document, IRevProductFamily>>>(this, (GenericMessage<Tuple<Document, IRevProductFamily>> msg) => OnProductSelectedForInstallation(msg.Content.Item1, msg.Content.Item2));
			}
		}

		private void ShowOperationAreaFor(Element elem)
		{
			if (elem != null)
			{
				// Copied to a local so the null check and the call use the same reference.
				ShowOperationArea showOperationArea = this.showOpArea;
				if (showOperationArea != null)
				{
					showOperationArea.UpdateElement(elem);
				}
			}
		}

		private void ApplyMergeParameterConfig(Tuple<Document, IElementProvider, CRevParameterConfig> tuple)
		{
			Document item = tuple.Item1;
			IElementProvider item2 = tuple.Item2;
			CRevParameterConfig item3 = tuple.Item3;
			// Passes the tuple's document, element provider and configuration to MergeParameters
			// in that order.
			MergeParameters.ApplyConfiguration(item, item2, item3);
		}

		private void OnProductSelectedForInstallation(Document doc, IRevProductFamily product)
		{
			object manufacturerText;
			// The manufacturer falls back to "N/A" when the product is not a property object, has
			// no property container, or has no "manufacturer" value.
			if (!(product is IRevPropertyObject revPropertyObject))
			{
				manufacturerText = null;
			}
			else
			{
				CRevPropertyContainer dataProperties = revPropertyObject.dataProperties;
				if (dataProperties == null)
				{
					manufacturerText = null;
				}
				else
				{
					object manufacturerValue = dataProperties.propertyValue("manufacturer");
					manufacturerText = ((manufacturerValue != null) ? manufacturerValue.ToString() : null);
				}
			}
			if (manufacturerText == null)
			{
				manufacturerText = "N/A";
			}
			string manufacturer = (string)manufacturerText;
			string variantCode;
			if (product == null)
			{
				variantCode = null;
			}
			else
			{
				IRevSizeData sizeData = product.sizeData;
				if (sizeData == null)
				{
					variantCode = null;
				}
				else
				{
					IRevProduct activeVariant = sizeData.activeVariant;
					variantCode = ((activeVariant != null) ? activeVariant.code : null);
				}
			}
			string productCode = variantCode;
			// When the active variant's code is missing or empty, the variant's header id is used
			// instead, or "N/A" if that is null too.
			if (string.IsNullOrEmpty(productCode))
			{
				string headerId;
				if (product == null)
				{
					headerId = null;
				}
				else
				{
					IRevSizeData sizeData2 = product.sizeData;
					if (sizeData2 == null)
					{
						headerId = null;
					}
					else
					{
						IRevProduct activeVariant2 = sizeData2.activeVariant;
						headerId = ((activeVariant2 != null) ? activeVariant2.headerId : null);
					}
				}
				object headerIdOrNA = headerId;
				if (headerIdOrNA == null)
				{
					headerIdOrNA = "N/A";
				}
				productCode = (string)headerIdOrNA;
			}
			else if (product != null)
			{
				IRevSizeData sizeData3 = product.sizeData;
				// Only a non-empty code gets a size suffix, and only for dimension-driven size
				// data; for example, code "A12" with an active size that prints as "160" gives
				// "A12/160".
				if (sizeData3 != null && sizeData3.isDimensionDriven)
				{
					productCode = productCode + "/" + product.sizeData.activeSize.ToString();
				}
			}
			string partClassName = "N/A";
			CRevProductClassification revProductClassification;
			if (product == null)
			{
				revProductClassification = null;
			}
			else
			{
				revProductClassification = product.classification;
			}
			CRevProductClassification revProductClassification2 = revProductClassification;
			if (revProductClassification2 != null)
			{
				// The id is cast to the MagiQpdSrv.partClassId enum and formatted with "G", which
				// gives the member name, or the number's digits if no member matches.
				int partClassNumber = (int)product.classification.partClassId;
				MagiQpdSrv.partClassId partClass = (MagiQpdSrv.partClassId)partClassNumber;
				partClassName = partClass.ToString("G");
			}
			ProjectUsageMonitor.Instance.SendProductTelemetry(doc, manufacturer, productCode, partClassName);
		}

		private void OnOperationAreaArrangement(GenericMessage<OperationAreaArrangement> msg)
		{
			FamilyInstance operationAreaArrangement;
			if (msg == null)
			{
				operationAreaArrangement = null;
			}
			else
			{
				OperationAreaArrangement content = msg.Content;
				operationAreaArrangement = ((content != null) ? content.Instance : null);
			}
			// A null message, null content or null instance becomes a null element, which
			// ShowOperationAreaFor ignores.
			ShowOperationAreaFor(operationAreaArrangement);
		}

		private void OnMergeParameterConfig(GenericMessage<Tuple<Document, IElementProvider, CRevParameterConfig>> msg)
		{
			ApplyMergeParameterConfig(msg?.Content);
		}
	}
}
