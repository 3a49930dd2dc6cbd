/*
 * Lets the user select host family instances in Revit and then shows a dialog where the products
 * attached to those hosts can be queued for attach or detach and later applied. Do runs the
 * selection, opens a transaction group, builds one item view model per host bundle, and registers
 * messenger handlers that route dialog commands to Attach, Detach, Apply and Cancel. Attach and
 * Detach only change view models and record deferred actions in pendingAttach and pendingDetach,
 * keyed by bundle. Apply runs those actions per item, detach before attach, and Cancel drops the
 * queues and rebuilds the items from reset bundles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Common.Product;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
namespace Welvidor.BelviLix.Features.Common
{
  public abstract class ManageProductAttachments : GuiFeatureImplementationBase
  {
    /// <summary>
    /// Deferred install actions keyed by host bundle; Apply invokes and removes them. Because Add
    /// is used to fill it, queuing the same bundle twice before Apply or Cancel throws
    /// ArgumentException.
    /// </summary>
    private readonly Dictionary<ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct>, Func<bool>> pendingAttach = new Dictionary<ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct>, Func<bool>>(10);
    /// <summary>
    /// Deferred delete actions, filled by Detach and by Attach when a bundle already had attached
    /// elements.
    /// </summary>
    private readonly Dictionary<ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct>, Func<bool>> pendingDetach = new Dictionary<ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct>, Func<bool>>(10);
    /// <summary>
    /// Assigned in Do; CreateProductItems and FindInstanceByProductItemVm read its Bundles, so they
    /// need Do to have run first.
    /// </summary>
    private ProductAttachmentBundleProvider<IRevProductFamily, CRevAttachedProduct> attachmentProvider;
    /// <summary>
    /// Override that marks the items selected in the dialog; it is replaced on each item selection
    /// change and disposed inside a transaction.
    /// </summary>
    private ElementsTemporaryGraphicOverride selectionHighlight;

    /// <summary>
    /// Starts empty, so ATTACH_CUSTOM returns without changes until something fills the list.
    /// </summary>
    protected ManageProductAttachments(UIApplication uiApp) : base(uiApp) => LastSelectedAttachments = new List<CRevAttachedProduct>();

    /// <summary>
    /// Products used by ATTACH_CUSTOM; the same list is attached to every target item.
    /// </summary>
    protected List<CRevAttachedProduct> LastSelectedAttachments { get; set; }

    protected virtual IElementProvider ElementProvider
    {
      get
      {
        // Each get builds a new cache over the current UI selection, so Do and ZoomToElements each
        // read their own provider.
        SelectionProvider selectionProvider = new SelectionProvider(UiDocument);
        return new ElementProviderCache(selectionProvider);
      }
    }

    /// <summary>
    /// Null means DoSelection leaves the selection filter unset.
    /// </summary>
    protected virtual CRevElementFilter SelectionFilter => null;

    public override bool Do()
    {
      // Returns false before any transaction is opened when the user selects nothing.
      if (!DoSelection())
        return false;
      using (TransactionGroup documentTransactionGroup = new TransactionGroup(Document))
      {
        // Groups the highlight transactions and all applied attachment changes so Assimilate
        // merges them into one undo step.
        documentTransactionGroup.Start(CRevString.localStr(70402, "Attach/Detach products"));
        ZoomToElements();
        // Bundles are grouped by the selected elements acting as hosts.
        attachmentProvider = new ProductAttachmentBundleProvider<IRevProductFamily, CRevAttachedProduct>(ElementProvider, ElementAttachmentRole.Host);
        List<CRevAttachableProductItemVM> productItems = CreateProductItems();
        UiDocument.Selection.ClearSelection();
        ManageProductAttachmentsVM mainVm = new ManageProductAttachmentsVM(productItems);
        // Both registrations are keyed on this, so UnRegister(this) in the finally block removes
        // both.
        Messenger.Default.Register<GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>>(this, new Action<GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>>>(HandleDialogMessages));
        Messenger.Default.Register<GenericMessage<ContentChangeType>>(this, (Action<GenericMessage<ContentChangeType>>) (message =>
        {
          // Only item-level content changes refresh the highlight; other change types are ignored.
          if (message.Content != ContentChangeType.ITEM)
            return;
          using (Transaction transaction = new Transaction(Document))
          {
            transaction.Start("Set element highlight");
            // The previous override is disposed in the same transaction before the new one is
            // created, so only the current selection keeps the red highlight.
            selectionHighlight?.Dispose();
            // Item Ids hold element id values set by CreateProductItem, so they are turned back
            // into elements here.
            IEnumerable<Element> source = mainVm.Content.SelectedItems.Select(item => Document.GetElement(ElemId.Create(item.Id)));
            selectionHighlight = new ElementsTemporaryGraphicOverride(OverrideType.Visibility, new Color((byte)byte.MaxValue, (byte) 0, (byte) 0), UiDocument.ActiveView, source.ToList());
            transaction.Commit();
          }
        }));
        try
        {
          return ShowDialog(mainVm);
        }
        finally
        {
          // Runs even if the dialog throws, removing the highlight in its own transaction before
          // the group is assimilated.
          using (Transaction transaction = new Transaction(Document))
          {
            transaction.Start("Remove element highlight");
            selectionHighlight?.Dispose();
            transaction.Commit();
          }
          documentTransactionGroup.Assimilate();
          Messenger.Default.UnRegister(this);
        }
      }
    }

    /// <summary>
    /// Builds one attachable item per bundle whose host is a FamilyInstance; other hosts are
    /// skipped. Each item starts with role 1 and lists one child item per attached element whose
    /// product can be resolved.
    /// </summary>
    private List<CRevAttachableProductItemVM> CreateProductItems()
    {
      List<CRevAttachableProductItemVM> source = new List<CRevAttachableProductItemVM>();
      foreach (ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> bundle in (IEnumerable<ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct>>) attachmentProvider.Bundles)
      {
        if (bundle.HostInstance.Instance is FamilyInstance instance)
        {
          CRevAttachableProductItemVM productItem1 = CreateProductItem<CRevAttachableProductItemVM>(instance);
          productItem1.Role = 1;
          // Links the bundle's host to the product family of its new item.
          bundle.HostInstance.Product = productItem1.Attachment;
          productItem1.IsActive = false;
          foreach (ProductInstance<FamilyInstance, CRevAttachedProduct> attachedElement in (IEnumerable<ProductInstance<FamilyInstance, CRevAttachedProduct>>) bundle.AttachedElements)
          {
            // If no product resolves, the family is added to the document's virtual data and
            // creation is tried once more; if it still fails, a warning is logged and the element
            // is left out of the item.
            CRevAttachedProduct product = CRevAttachedProduct.create(attachedElement.Instance);
            if (product == null)
            {
              CRevDocument crevDocument = CRevDocument.get(Document);
              crevDocument.virtualData.addFamily(attachedElement.Instance.Symbol.Family);
              product = CRevAttachedProduct.create(attachedElement.Instance);
            }
            if (product == null)
            {
              MTrace.WriteLine(MTrace.Warning, "Couldn't find product for attached (" + ElemId.ValueToStrOrNull(((Element) attachedElement.Instance)?.Id) + ")...");
            }
            else
            {
              CRevProductItemVM productItem2 = CreateProductItem<CRevProductItemVM>(product.productFamily);
              attachedElement.Product = product;
              productItem1.attachedProductItems.Add(productItem2);
              // One attached element the user cannot edit marks the whole host item with role 5
              // and "No permission".
              if (!((Element) attachedElement.Instance).Document.PermissionToEditElement(((Element) attachedElement.Instance).Id))
              {
                productItem1.Role = 5;
                productItem1.Text2 = CRevString.localStr(70418, "No permission");
              }
            }
          }
          source.Add(productItem1);
        }
      }
      return source;
    }

    /// <summary>
    /// Dispatches on the exact type T; only CRevProductItemVM and CRevAttachableProductItemVM are
    /// handled, and for any other T obj stays null.
    /// </summary>
    private T CreateProductItem<T>(CRevProductFamily pf) where T : CRevProductItemVM
    {
      T obj = default (T);
      if (typeof (T) == typeof (CRevProductItemVM))
        obj = CRevProductItemVM.create(pf, pf) as T;
      else if (typeof (T) == typeof (CRevAttachableProductItemVM))
        obj = CRevAttachableProductItemVM.create(pf, pf) as T;
      obj.Image = pf.previewImage;
      obj.symbolImage = pf.symbolImage;
      obj.additionalSymbolImage = pf.additionalSymbolImage;
      return obj;
    }

    private T CreateProductItem<T>(FamilyInstance fi) where T : CRevProductItemVM
    {
      // Sets Id to the instance's element id value, which FindInstanceByProductItemVm later
      // matches against host ids.
      CRevProductFamily pf = CRevProductFamily.create(fi);
      T productItem = CreateProductItem<T>(pf);
      ((SimpleItemVM) productItem).Id = ElemId.GetValue(((Element) fi).Id);
      return productItem;
    }

    /// <summary>
    /// Hooks the window's external callback to the subclass's ShowAttachmentSelection and returns
    /// true whatever the window does.
    /// </summary>
    private bool ShowDialog(ManageProductAttachmentsVM mainVm)
    {
      using (new MTraceFunc(MethodBase.GetCurrentMethod()))
      {
        WindowBase wnd = (WindowBase) new ManageProductAttachmentsWindow()
        {
          ExternalUICallback = ((ptr, o) => ShowAttachmentSelection(ptr, o))
        };
        WindowManager.Instance.ShowWindow((Window) wnd, CreateDefaultWindowConfiguration(mainVm));
        return true;
      }
    }

    /// <summary>
    /// Called by the dialog window through ExternalUICallback with a window handle and a parameter.
    /// </summary>
    protected abstract int ShowAttachmentSelection(IntPtr hwnd, object param);

    /// <summary>
    /// Applies the subclass filter when one is given; returns true only for a non-null, non-empty
    /// selection.
    /// </summary>
    private bool DoSelection()
    {
      CRevSelection crevSelection = new CRevSelection(UiDocument);
      CRevElementFilter selectionFilter = SelectionFilter;
      if (selectionFilter != null)
        crevSelection.filter = selectionFilter;
      List<Element> source = crevSelection.selectElements(true);
      return source != null && source.Any();
    }

    /// <summary>
    /// Item2 holds the items the command targets; unknown command values throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void HandleDialogMessages(GenericMessage<Tuple<ProductAttachmentCommands, List<CRevAttachableProductItemVM>>> msg)
    {
      ManageProductAttachmentsVM viewModel = ((MessageBase) msg).Sender as ManageProductAttachmentsVM;
      switch (msg.Content.Item1)
      {
        case ProductAttachmentCommands.NONE:
          break;
        case ProductAttachmentCommands.ATTACH_CUSTOM:
          Attach(viewModel, false, msg.Content.Item2);
          break;
        case ProductAttachmentCommands.ATTACH_DEFAULT:
          Attach(viewModel, true, msg.Content.Item2);
          break;
        case ProductAttachmentCommands.DETACH:
          Detach(msg.Content.Item2);
          break;
        case ProductAttachmentCommands.APPLY:
          Apply(viewModel, msg.Content.Item2);
          break;
        case ProductAttachmentCommands.CANCEL:
          Cancel(viewModel);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// In custom mode every target gets LastSelectedAttachments; in default mode each target gets
    /// its own defaults. Targets without defaults are skipped and reported afterwards through the
    /// view model message.
    /// </summary>
    private void Attach(ManageProductAttachmentsVM viewModel, bool useDefault, List<CRevAttachableProductItemVM> targetItems)
    {
      List<CRevAttachedProduct> revAttachedProductList = new List<CRevAttachedProduct>(2);
      if (!useDefault)
      {
        if (!LastSelectedAttachments.Any())
          return;
        revAttachedProductList.AddRange((IEnumerable<CRevAttachedProduct>) LastSelectedAttachments);
      }
      bool anyWithoutDefaults = false;
      foreach (CRevAttachableProductItemVM targetItem in targetItems)
      {
        if (useDefault)
        {
          revAttachedProductList.Clear();
          CRevAttachedProduct attachedProduct = null;
          int defaultIndex = 0;
          CRevProduct activeVariant = targetItem.Attachment.sizeData.activeVariant as CRevProduct;
          do
          {
            // Asks for defaults at indexes 0, 1, 2 and so on until one is null; with two defaults,
            // index 2 returns null and the list holds two products.
            attachedProduct = CRevProductUtils.findDefaultAttahment(Document, activeVariant, defaultIndex++);
            if (attachedProduct != null)
              revAttachedProductList.Add(attachedProduct);
          }
          while (attachedProduct != null);
          if (!revAttachedProductList.Any())
          {
            anyWithoutDefaults = true;
            continue;
          }
        }
        targetItem.attachedProductItems.Clear();
        ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> attachment = FindInstanceByProductItemVm(targetItem);
        // Existing attached elements are cloned before the bundle is cleared, so the clone can
        // still delete them on Apply while the bundle holds the new products.
        ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> withOldAttachments = attachment.AttachedElements.Any() ? attachment.Clone() as ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> : null;
        attachment.AttachedElements.Clear();
        revAttachedProductList.ForEach(lsa =>
        {
          // Instance starts null; InstallAttachment sets it once the product is placed.
          attachment.AttachedElements.Add(new ProductInstance<FamilyInstance, CRevAttachedProduct>(null, lsa));
          CRevProductItemVM productItemVm = CreateProductItem<CRevProductItemVM>(lsa.productFamily);
          productItemVm.Attachment = lsa.productFamily;
          productItemVm.Image = lsa.productFamily.previewImage;
          productItemVm.symbolImage = lsa.productFamily.symbolImage;
          productItemVm.additionalSymbolImage = lsa.productFamily.additionalSymbolImage;
          targetItem.attachedProductItems.Add(productItemVm);
        });
        ((SimpleItemVM) targetItem).Text2 = CRevString.localStr(70404, "Attached");
        ((SimpleItemVM) targetItem).IsActive = true;
        ((SimpleItemVM) targetItem).Role = 2;
        targetItem.refreshAttachments();
        // The old elements are queued under the clone, while the new install is queued under the
        // bundle itself.
        if (withOldAttachments != null)
          pendingDetach.Add(withOldAttachments, (Func<bool>) (() => DetachAttachment(withOldAttachments)));
        pendingAttach.Add(attachment, (Func<bool>) (() => InstallAttachment(attachment)));
      }
      if (!anyWithoutDefaults)
        return;
      // ShowGenericMessage is set true and then right away false, so it is left false after each
      // message.
      viewModel.GenericMessage = CRevString.localStr(70408, "Some product(s) didn't have attached product defined.");
      viewModel.ShowGenericMessage = true;
      viewModel.ShowGenericMessage = false;
    }

    /// <summary>
    /// Queues deletion of each item's current attached elements and marks the item as detached with
    /// role 3; the document is not changed until Apply.
    /// </summary>
    private void Detach(List<CRevAttachableProductItemVM> targetItems)
    {
      targetItems.ForEach((Action<CRevAttachableProductItemVM>) (item =>
      {
        ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> attachment = FindInstanceByProductItemVm(item);
        pendingDetach.Add(attachment, (Func<bool>) (() => DetachAttachment(attachment)));
        item.attachedProductItems.Clear();
        item.refreshAttachments();
        ((SimpleItemVM) item).IsActive = true;
        ((SimpleItemVM) item).Role = 3;
        ((SimpleItemVM) item).Text2 = CRevString.localStr(70406, "Detached");
      }));
    }

    /// <summary>
    /// For each item, runs a queued detach in its own committed transaction, then a queued attach;
    /// roles end as 1 on success and 4 on failure, and all failures produce one summary message.
    /// </summary>
    private void Apply(ManageProductAttachmentsVM viewModel, List<CRevAttachableProductItemVM> targetItems)
    {
      using (CRevIndeterminateProgressBar progressBar = new CRevIndeterminateProgressBar())
      {
        progressBar.start(CRevString.localStr(1, "BelviLix"), CRevString.localStr(70410, "Applying changes..."), false);
        bool failures = false;
        targetItems.ForEach((Action<CRevAttachableProductItemVM>) (item =>
        {
          ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> key = FindInstanceByProductItemVm(item);
          using (Transaction transaction = new Transaction(Document))
          {
            transaction.Start("Detach product");
            if (pendingDetach.ContainsKey(key))
            {
              if (pendingDetach[key]())
              {
                ((SimpleItemVM) item).Role = 1;
                ((SimpleItemVM) item).Text2 = string.Empty;
              }
              else
              {
                ((SimpleItemVM) item).Role = 4;
                ((SimpleItemVM) item).Text2 = CRevString.localStr(70412, "Detach failed");
                // After a failed detach the queued attach for the same bundle is dropped, so the
                // item does not get the new products.
                pendingAttach.Remove(key);
                failures = true;
              }
              ((SimpleItemVM) item).IsActive = false;
              pendingDetach.Remove(key);
            }
            transaction.Commit();
          }
          // Items with no queued attach under their bundle key end here; the attach step below
          // runs after the detach transaction has committed.
          if (!pendingAttach.ContainsKey(key))
            return;
          if (pendingAttach[key]())
          {
            ((SimpleItemVM) item).Role = 1;
            ((SimpleItemVM) item).Text2 = string.Empty;
          }
          else
          {
            ((SimpleItemVM) item).Role = 4;
            ((SimpleItemVM) item).Text2 = CRevString.localStr(70416, "Attach failed");
            failures = true;
          }
          ((SimpleItemVM) item).IsActive = false;
          pendingAttach.Remove(key);
        }));
        if (!failures)
          return;
        viewModel.GenericMessage = CRevString.localStr(70414, "Some detach/attach operation(s) failed.");
        viewModel.ShowGenericMessage = true;
        viewModel.ShowGenericMessage = false;
      }
    }

    /// <summary>
    /// Resets only the queues, the bundles and the dialog items; changes that Apply has already
    /// made to the document remain.
    /// </summary>
    private void Cancel(ManageProductAttachmentsVM viewModel)
    {
      pendingDetach.Clear();
      pendingAttach.Clear();
      LastSelectedAttachments.Clear();
      attachmentProvider.ResetBundles();
      List<CRevAttachableProductItemVM> pis = CreateProductItems();
      viewModel.SetProducts(pis);
    }

    /// <summary>
    /// Returns false if any attached element has no product, if its install fails, or if the
    /// install result does not name a new instance for this host; the remaining elements are still
    /// processed.
    /// </summary>
    private bool InstallAttachment(ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> instance)
    {
      bool status = true;
      instance.AttachedElements.ForEach((Action<ProductInstance<FamilyInstance, CRevAttachedProduct>>) (ae =>
      {
        if (ae?.Product == null)
        {
          status = false;
        }
        else
        {
          CRevProductInstaller crevProductInstaller = new CRevProductInstaller(UiDocument, ae.Product.productFamily.sizeData.activeVariant as CRevProduct);
          CRevOperationResult instanceResult = crevProductInstaller.installAttachedProduct(ae.Product, instance.HostInstance.Instance as FamilyInstance);
          if (instanceResult.overAllResult == CRevOperationResult.OperationResultCode.FAIL)
          {
            status = false;
          }
          else
          {
            // Each result message reference is a tuple of old and new element ids; the first whose
            // old id equals this bundle's element id gives the placed instance.
            FamilyInstance newInstance = instanceResult
              .Where<CRevResultMessage>(resMsg => ((Tuple<ElementId, ElementId>) resMsg.reference).Item1 == instance.ApiElement.Id)
              .Select<CRevResultMessage, FamilyInstance>(resMsg => Document.GetElement(((Tuple<ElementId, ElementId>) resMsg.reference).Item2) as FamilyInstance)
              .FirstOrDefault<FamilyInstance>();
            if (newInstance == null)
              status = false;
            else
              ae.Instance = newInstance;
          }
        }
      }));
      return status;
    }

    /// <summary>
    /// Deletes the bundle's attached elements, ignores a null bundle and always reports success.
    /// </summary>
    private bool DetachAttachment(ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> instance)
    {
      instance?.DeleteAttachedElements();
      return true;
    }

    /// <summary>
    /// Linear search that matches each host's element id value against the item Id; returns null
    /// when no bundle matches.
    /// </summary>
    private ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> FindInstanceByProductItemVm(CRevAttachableProductItemVM pivm) => attachmentProvider.Bundles.FirstOrDefault<ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct>>((Func<ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct>, bool>) (ae => ElemId.GetValue(ae.HostInstance.Instance.Id) == ((SimpleItemVM) pivm).Id));

    /// <summary>
    /// Zooms the active view to every element of a new provider built from the current selection.
    /// </summary>
    private void ZoomToElements()
    {
      List<ElementId> list = ElementProvider.Elements.Select(e => e.Id).ToList<ElementId>();
      CRevView.zoomToElements(UiDocument, ((Autodesk.Revit.DB.Element) UiDocument.ActiveView).Id, list);
    }
  }
}
