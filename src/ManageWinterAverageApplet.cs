/*
 * Drives a tree-based screen for winter average setups. Top-level schemes hang under a Root node
 * that the code treats as key 1, and detail records hang under their scheme; each tree node id is
 * the record's WASetupKey as text. One IWASetup component, registered in CompList by
 * SetDefaultValues, is shared by the handlers: clicks and context-menu actions load the selected
 * node into it, SwapWADescriptionPage shows it in the scheme-name or detail user control, and
 * DefaultSaveRule writes it back. A CREATE or MODIFY mode kept in applet state links the menu
 * handlers to the later save and to the child-applet close callback. The tree is filled one level
 * at a time by RenderWASetupTree, most visual changes are queued through Page.AddCommand, and
 * failures are added into a Result instead of being thrown.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using Welririx.UI.Web;

namespace Welririx.Billing
{
    /// <summary>
    /// Context menus built below name their handlers (OnClickCreateWASetup,
    /// OnClickModifyWASetupScheme, OnClickCreateWASetupDetails and others) as plain strings, so
    /// those public method names and the strings must stay in step.
    /// </summary>
    public class ManageWinterAverageApplet : ChildVisualApplet
    {
        #region Constants

        #region m_WASETUPDETAILS

        /// <summary>
        /// Key under which the single shared IWASetup sits in CompList. Every handler fetches the
        /// component with this key, so it must match the key used when SetDefaultValues adds it.
        /// </summary>
        private const string m_WASETUPDETAILS = "WASetupDetails";

        #endregion

        #region m_WINTERAVERAGESETUPMoniker

        /// <summary>
        /// Moniker handed to NewComponent to build IWASetup objects. It is also passed, together
        /// with m_EVTNAME, to the formula popup and to AppletUtilities.ValidateFormula.
        /// </summary>
        private const string m_WINTERAVERAGESETUPMoniker = "Welririx.Billing.WASetup";

        #endregion

        #region m_WINTERAVERAGESETUPSMoniker

        /// <summary>
        /// Moniker for IWASetupCollection. A fresh collection is created for each lookup of
        /// children, account schemes or the full list, and it is never stored in CompList.
        /// </summary>
        private const string m_WINTERAVERAGESETUPSMoniker = "Welririx.Billing.WASetupCollection";

        #endregion

        #region m_WINTERAVERAGECREATESCHEMEApplet

        /// <summary>
        /// Child applet opened by OnClickCreateWASetupDetails when the chosen node has no children
        /// yet; it receives only the parent key.
        /// </summary>
        private const string m_WINTERAVERAGECREATESCHEMEApplet = "Welririx.Billing.WinterAverageCreateSchemeApplet";

        #endregion

        #region m_WINTERAVERAGESELECTSCHEMEApplet

        /// <summary>
        /// Child applet opened by OnClickCreateWASetupDetails when the chosen node already has
        /// children; it receives a new IWASetup that is pre-filled with the parent key and the
        /// first child's NodeSource.
        /// </summary>
        private const string m_WINTERAVERAGESELECTSCHEMEApplet = "Welririx.Billing.WinterAverageSelectSchemeApplet";

        #endregion

        #region m_WINTERAVERAGEFORMULAPOPUPApplet

        private const string m_WINTERAVERAGEFORMULAPOPUPApplet = "Welririx.Billing.WinterAverageFormulaPopupApplet";

        #endregion

        #region m_EVTNAME

        /// <summary>
        /// Event name passed both to the formula popup and to formula validation, so the two look
        /// up formulas under the same event.
        /// </summary>
        private const string m_EVTNAME = "WinterAverageFormula";

        #endregion

        #region m_WINTERAVERAGEUserControlContainer

        /// <summary>
        /// Container whose user control SwapView replaces. The scheme-name, blank and detail pages
        /// are all loaded into it.
        /// </summary>
        private const string m_WINTERAVERAGEUserControlContainer = "uccWinterAverage";

        #endregion

        #region m_TREEWINTERAVERAGESETUPTreeId

        /// <summary>
        /// Id of the tree control. It is used for FindControl, for reading the selection state, and
        /// as the target of every tree command (add, reset, menus, no-more-nodes).
        /// </summary>
        private const string m_TREEWINTERAVERAGESETUPTreeId = "trWinterAverageSetup";

        #endregion

        #region m_ROOTNodeId

        /// <summary>
        /// Tree id of the top node. ReloadTree and RenderWASetupTree map branch key 1 to this id,
        /// and OnClickWinterAverageSetupNode compares the trimmed selection with it to show the
        /// blank page.
        /// </summary>
        private const string m_ROOTNodeId = "Root";

        #endregion

        #region m_NODENAMEEditBox

        /// <summary>
        /// Scheme-name edit box. It is always addressed through GetDecoratedName, unlike the button
        /// ids below, which go to CmdSetInternalButtonDisabled undecorated.
        /// </summary>
        private const string m_NODENAMEEditBox = "ebNodeName";
        #endregion

        #region m_SAVEButton

        private const string m_SAVEButton = "btnSave";
        #endregion

        #region m_EDITButton

        private const string m_EDITButton = "btnEdit";
        #endregion

        #region m_CANCELButton

        private const string m_CANCELButton = "btnCancel";
        #endregion

        #region m_CLOSEButton

        private const string m_CLOSEButton = "btnClose";
        #endregion

        #region m_FORMULAEditbox

        private const string m_FORMULAEditbox = "ebFormula";
        #endregion

        #region m_INTERIMAVGCheckBox

        private const string m_INTERIMAVGCheckBox = "chkInterimAvg";
        #endregion

        #region m_INTERIMAVGEditBox

        /// <summary>
        /// Interim average edit box. Besides decorated lookups, DisablePageControls matches it with
        /// ID.Contains, so any control id containing this text is treated the same way.
        /// </summary>
        private const string m_INTERIMAVGEditBox = "ebInterimAvg";
        #endregion

        #region m_SVActiveContextMenuMode

        /// <summary>
        /// State key holding "CREATE" or "MODIFY". It is written by the menu and button handlers,
        /// read by DefaultSaveRule, ValidateWASetupNode and OnWASetupDetailsClose, and cleared in
        /// CleanUpStateSettings.
        /// </summary>
        private const string m_SVActiveContextMenuMode = "ContextMenuMode";
        #endregion

        #region m_ACCOUNTWinterAverageSchemes

        /// <summary>
        /// Name handed to LoadWAAccountSchemes. The returned DataTable is read through its
        /// gcNodeSource and gcWASetupAccount columns.
        /// </summary>
        private const string m_ACCOUNTWinterAverageSchemes = "AccountWinterAverageSchemes";
        #endregion

        #region m_AddAccess
        /// <summary>
        /// Access id checked with CurrentUser.HasAccess before any create or add-to context-menu
        /// entry is offered, including the Root entry.
        /// </summary>
        private const int m_AddAccess = 35640;

        #endregion

        #region m_ModifyAccess
        /// <summary>
        /// Access id that controls whether Modify entries appear and whether the Edit button is
        /// left enabled.
        /// </summary>
        private const int m_ModifyAccess = 35641;
        #endregion

        #region m_RemoveAccess
        /// <summary>
        /// Access id required before any Remove entry is added to a node's context menu.
        /// </summary>
        private const int m_RemoveAccess = 35642;

        #endregion

        #endregion
        /// <summary>
        /// Overwriting the PageUrl so that the URL is not replaced on the Save/Process 
        /// </summary>
        protected override string PageUrl
        {
            // Builds the URL from PagePath and the fixed page name, so it stays the same across
            // Save and Process. For example, a PagePath of "/Billing" gives
            // "/Billing/ManageWinterAverage.aspx".
            get { return this.PagePath + "/" + m_PAGEURL; }
        }

        private string m_PAGEURL = "ManageWinterAverage.aspx";
        /// <summary>
        /// The user-control paths already start with "/" and are appended straight to PagePath with
        /// no separator added, unlike m_PAGEURL above.
        /// </summary>
        private string m_WINTERAVERAGESCHEMENAMEPage = @"/WinterAverageSchemeName.ascx";
        private string m_WINTERAVERAGEBLANKPage = @"/WinterAverageBlankPage.ascx";
        private string m_WASETUPMODIFYDETAILSPage = @"/WinterAverageSchemeDetails.ascx";

        #region ResultCodes
        /// <summary>
        /// Codes attached to the error Results this applet raises. NULLComponent is also used for a
        /// failed formula validation and for a null grid state or parameter, so the message text,
        /// not the code alone, tells the cases apart.
        /// </summary>
        public struct ResultCodesApplet
        {
            #region NULLComponent

            public static long NULLComponent = 0x0;
            #endregion

            #region FAILEDOperation

            public static long FAILEDOperation = 0x1;
            #endregion

            #region NULLTreeState

            public static long NULLTreeState = 0x2;
            #endregion

            #region FAILEDLoad

            public static long FAILEDLoad = 0x3;
            #endregion
            
            #region NOTFOUNDControl

            public static long NOTFOUNDControl = 0x4;
            #endregion
        }
        #endregion

        /// <summary>
        /// Initializes the CompList with business objects which this 
        /// applet is expected to use
        /// </summary>
        /// <remarks>
        /// This method expects the constructor to have initialised the 
        /// CompList variable for this base class. This method will call the 
        /// NewComponent method to add the components to the CompList. Components 
        /// will be explicitly named by this method as the components themselves 
        /// do not have a unique name. This method should only be called once.
        /// </remarks>
        protected override Result SetDefaultValues()
        {
            //Declarations
            Result l_result = Result.Success;

            //Call the parent
            l_result += base.SetDefaultValues();


            //Add the component to the CompList
            if (l_result.IsSuccess)
            {
                // The component is created only when the parent's defaults succeeded. It is then
                // the one object that every later handler loads, edits, saves or deletes.
                IWASetup l_objWASetup = NewComponent(m_WINTERAVERAGESETUPMoniker, CurrentUser) as IWASetup;

                if (l_objWASetup != null)
                {
                    CompList.Add(l_objWASetup, m_WASETUPDETAILS);
                }
                else
                {
                    // A missing component is reported by adding an error Result rather than by
                    // throwing, so callers see it through IsSuccess.
                    l_result += new Result(this, ResultCodesApplet.NULLComponent,
                            ResultSeverity.Error, "NULL WASetup Component in SetDefaultValus().");
                }
            }

            return l_result;
        }


        /// <summary>
        /// Runs the base cleanup first and then drops the CREATE/MODIFY mode, so a later save or
        /// child-close callback does not act on a mode left behind.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue(m_SVActiveContextMenuMode);
        }

        /// <summary>
        /// Points the view at the overridden PageUrl; the guard around SetViewPage only ever sees
        /// the initial Success.
        /// </summary>
        public override Result InitView()
        {
            Result l_result = Result.Success;

            if (l_result.IsSuccess)
            {
                l_result += SetViewPage(this.PageUrl);
            }

            return l_result;
        }


        /// <summary>
        /// First load runs in order: base load, tab title (which also disables Save), a check for
        /// any stored records, and marking the Root as expandable. Then it either renders the first
        /// level or shows a childless Root with only its create menu.
        /// </summary>
        protected override Result InitialLoad()
        {
            //Declaration
            Result l_result = Result.Success;
            bool l_bhaschid = NullDefault.BoolDefault;

            //Call the parent initial load
            l_result += base.InitialLoad();

            //Set the tab title
            if (l_result.IsSuccess)
            {
                l_result += SetTabTitle();
            }


            //Check if there are any record is table
            if (l_result.IsSuccess)
            {
                // l_bhaschid is true only if a full Load of the collection returned at least one
                // record.
                l_result += CheckChildrenForRoot(out l_bhaschid);
            }


            //Set the expandable node for tree before loading the tree
            if (l_result.IsSuccess)
            {
                Object o_Tree = FindControl(m_TREEWINTERAVERAGESETUPTreeId);

                if (o_Tree != null)
                {
                    Tree treCtl = o_Tree as Tree;
                    // MightHaveChildren is set before rendering, so the Root shows an expander
                    // only when records exist.
                    treCtl.RootNode.MightHaveChildren = l_bhaschid;
                }
                else
                {
                    l_result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "NOT FOUND Tree control in InitialLoad().");
                }
            }

            //load the tree
            if (l_result.IsSuccess && l_bhaschid != false)
            {
                // Key 1 renders the children of Root. Because 1 is not above 1, RenderWASetupTree
                // also attaches the Root context menu.
                l_result += RenderWASetupTree(1, NullDefault.IntDefault);
            }
            else
            {
                // This branch also runs when an earlier step failed, not only when no records
                // exist. It gives Root its create menu and tells the tree that Root has no more
                // nodes.
                l_result += AddRootNodeContextMenu("CREATEWASetup", "OnClickContextMenuAddWASetup");

                if (l_result.IsSuccess)
                {
                    l_result += Page.AddCommand(new CmdNoMoreTreeNodes(m_TREEWINTERAVERAGESETUPTreeId, m_ROOTNodeId));
                }
            }

            return l_result;
        }

        #region DefaultSaveRule

        /// <summary>
        /// Saves the shared component according to the stored mode. ValidateWASetupNode always runs
        /// first; it checks for duplicate names and sets a default BranchKey to 1. CREATE adds the
        /// record and then re-sorts with the new key. MODIFY re-validates detail records (BranchKey
        /// above 1) with ValidateUserInputs, which replaces the name-check outcome, and then
        /// updates. Any other mode skips storage, but a valid outcome still reloads the branch and
        /// returns the page to read-only. Example: MODIFY on a detail whose BranchKey is 7 with
        /// valid inputs runs Update and then ReloadTree(7, default).
        /// </summary>
        public override Result DefaultSaveRule()
        {
            Result l_result = Result.Success;
            bool l_bResult = NullDefault.BoolDefault;

            IWASetup l_objWASetupDetail = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

            if (l_objWASetupDetail != null)
            {

                string l_strActiveContextMenuMode = NullDefault.StringDefault;
                // The mode may be absent from state. In that case it stays
                // NullDefault.StringDefault, and neither switch case matches.
                object o_ActiveContextMenuMode = GetStateValue(m_SVActiveContextMenuMode);

                if (o_ActiveContextMenuMode != null)
                    l_strActiveContextMenuMode = Welririx.Core.Converter.CastToString(o_ActiveContextMenuMode);

                l_result += ValidateWASetupNode(l_objWASetupDetail, out l_bResult);

                switch (l_strActiveContextMenuMode)
                {
                    case "CREATE":
                        if (l_bResult)
                        {
                            l_result += l_objWASetupDetail.Add();

                            if (l_result.IsSuccess)
                            {
                                // SetSortOrder is called with the key of the record just added,
                                // after Add has succeeded.
                                l_result += l_objWASetupDetail.SetSortOrder(l_objWASetupDetail.WASetupKey);
                            }
                        }
                        break;
                    case "MODIFY":
                        // Only detail records get the priority and month checks; schemes
                        // (BranchKey 1) are saved on the strength of the name check alone.
                        if (l_objWASetupDetail.BranchKey > 1)
                        {
                            l_result += ValidateUserInputs(l_objWASetupDetail, out l_bResult);
                        }

                        if (l_bResult)
                        {
                            l_result += l_objWASetupDetail.Update();
                        }
                        break;
                }

                if (l_result.IsSuccess)
                {
                    if (l_bResult)
                    {
                        // The tree is reset at the saved record's branch, so the parent's children
                        // are re-rendered with the new or changed node, and the detail page is
                        // then swapped back to its disabled state.
                        l_result += ReloadTree(l_objWASetupDetail.BranchKey, NullDefault.IntDefault);
                        l_result += SwapWADescriptionPage(false);
                    }
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error, "NULL WASetup Component in DefaultSaveRule().");
            }

            return l_result;
        }

        #endregion

        #region GetSelectedNode
        /// <summary>
        /// Find out which node is currently selected
        /// </summary>
        /// <param name="p_sSelectedNodeID"></param>
        /// <returns></returns>
        private Result GetSelectedNode(out string p_sSelectedNodeID)
        {
            // Reads the tree control's TreeSelectionState and returns its ActionNodeId, the node
            // the user acted on. This is either a WASetupKey as text or the Root id. When the
            // state is missing, the out value keeps the default string and an error is added.
            Result l_result = Result.Success;

            p_sSelectedNodeID = NullDefault.StringDefault;

            string l_sSelectedNodeID = NullDefault.StringDefault;

            TreeSelectionState l_objTreeSelectionState = (TreeSelectionState)(GetControlValue(m_TREEWINTERAVERAGESETUPTreeId));

            if (l_objTreeSelectionState != null)
            {
                l_sSelectedNodeID = l_objTreeSelectionState.ActionNodeId;
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLTreeState,
                  ResultSeverity.Error, "NULL Tree State in GetSelectedNode().");
            }

            p_sSelectedNodeID = l_sSelectedNodeID;

            return l_result;
        }
        #endregion
        /// <summary>
        /// Edit button handler. It switches to MODIFY and enables the page for whatever record the
        /// shared component already holds, without reloading it from the selected node.
        /// </summary>
        public Result InfoEditButtonClicked()
        {
            Result l_result = Result.Success;

            SaveStateValue(m_SVActiveContextMenuMode, "MODIFY");

            l_result += SwapWADescriptionPage(true);

            return l_result;
        }

        /// <summary>
        /// Grays out the input fields when interim average checkbox is checked on the page.
        /// </summary>
        /// <returns></returns>
        public Result OnCheckChangeInterimAverage()
        {
            // The interim average box becomes required and enabled exactly when the checkbox is
            // checked. Unchecking it also empties the box, so no leftover figure is kept alongside
            // an unchecked option.
            Result l_result = Result.Success;

            bool l_bInterimAverageCheckBox = (bool)GetControlValueContaining(GetDecoratedName(m_INTERIMAVGCheckBox));

            l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_INTERIMAVGEditBox), "Required", l_bInterimAverageCheckBox));
            l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_INTERIMAVGEditBox), "enabled", l_bInterimAverageCheckBox));

            if (!l_bInterimAverageCheckBox)
            {
                l_result += SetControlValueContaining(m_INTERIMAVGEditBox, NullDefault.StringDefault);
            }

            return l_result;
        }


        /// <summary>
        /// Restores the original saved data back to the fields.
        /// </summary>
        /// <returns></returns>
        public Result OnClickCancelNodeInformation()
        {
            // Cancel handler. LoadByKey reloads the record for the component's current WASetupKey,
            // which discards unsaved edits. Only after that succeeds are the page and the Save,
            // Cancel and node-name controls put back to read-only.
            Result l_result = Result.Success;


            IWASetup l_objWASetupDetail = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

            if (l_objWASetupDetail != null)
            {
                l_result += l_objWASetupDetail.LoadByKey();
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error, "NULL component in CompList in OnClickCancelNodeInformation().");
            }

            if (l_result.IsSuccess)
            {
                l_result += SwapWADescriptionPage(false);

                if (l_result.IsSuccess)
                {
                    // Passing false disables the node-name box, Save and Cancel, while Edit still
                    // follows the modify-access check.
                    l_result += DisableButtonControls(false);
                }
            }

            return l_result;
        }
        /// <summary>
        /// On click of Add button in tree context menu.
        /// </summary>
        /// <returns></returns>
        public Result OnClickContextMenuAddWASetup()
        {
            // Shows the empty scheme-name page and marks the next save as CREATE. Unlike
            // OnClickCreateWASetup, it neither clears the shared component nor changes control
            // enabling.
            Result l_result = Result.Success;

            l_result += SwapView(m_WINTERAVERAGEUserControlContainer, PagePath + m_WINTERAVERAGESCHEMENAMEPage);

            SaveStateValue(m_SVActiveContextMenuMode, "CREATE");

            return l_result;
        }

        /// <summary>
        /// Handler named by the Root context menu. It sets CREATE and clears the shared component
        /// before SwapWADescriptionPage(true), so the page that appears (chosen by the cleared
        /// BranchKey) starts empty and editable.
        /// </summary>
        public Result OnClickCreateWASetup()
        {
            Result l_result = Result.Success;


            SaveStateValue(m_SVActiveContextMenuMode, "CREATE");

            IWASetup l_objWASetupDetail = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

            if (l_objWASetupDetail != null)
            {
                l_result += l_objWASetupDetail.Clear();

                l_result += SwapWADescriptionPage(true);
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error, "NULL WASetup Control in OnClickCreateWASetup().");
            }

            return l_result;
        }

        #region OnClickCreateWASetupDetails

        /// <summary>
        /// Create or add-to handler for a tree node. The selected node's key becomes the parent
        /// key, and its children are loaded to decide which child applet to open. Both applets
        /// report back through OnWASetupDetailsClose, which relies on the CREATE mode set here.
        /// </summary>
        public Result OnClickCreateWASetupDetails()
        {
            Result l_result = Result.Success;
            string l_sSelectedNodeID = NullDefault.StringDefault;
            int l_iParentKey = NullDefault.IntDefault;

            l_result += GetSelectedNode(out l_sSelectedNodeID);


            if (l_result.IsSuccess)
            {
                l_iParentKey = Converter.CastToInt(l_sSelectedNodeID);
            }

            IWASetupCollection l_objWASetupCollection = NewComponent(m_WINTERAVERAGESETUPSMoniker, CurrentUser) as IWASetupCollection;

            if (l_objWASetupCollection != null)
            {
                SaveStateValue(m_SVActiveContextMenuMode, "CREATE");

                string l_sOTHERNodeSource = Core.ServerApplication.Strings.LoadLocalString("OTHERNode", this);

                // The localized OTHERNode text is passed along with the parent key to
                // LoadChildWASetups, the same way RenderWASetupTree and ChecksForChildNode load
                // children.
                l_result += l_objWASetupCollection.LoadChildWASetups(l_iParentKey, l_sOTHERNodeSource);

                if (l_result.IsSuccess && l_objWASetupCollection.Count > 0)
                {
                    //create the WASetup new object
                    IWASetup l_objWASetupDetail = NewComponent(m_WINTERAVERAGESETUPMoniker, CurrentUser) as IWASetup; 

                    if (l_objWASetupDetail != null)
                    {
                        // The new object carries the parent's key as its WASetupKey and the first
                        // existing child's NodeSource, so the select-scheme applet starts from the
                        // parent's context rather than from a stored record.
                        l_objWASetupDetail.WASetupKey = l_iParentKey;
                        l_objWASetupDetail.NodeSource = l_objWASetupCollection[0].NodeSource;
                        l_result += CallChildApplet(m_WINTERAVERAGESELECTSCHEMEApplet, new EventDelegate(OnWASetupDetailsClose), l_objWASetupDetail);
                    }
                    else
                    {
                        l_result += new Result(this, ResultCodesApplet.NULLComponent,
                            ResultSeverity.Error, "NULL WASetup Component in OnClickCreateWASetupDetails().");
                    }
                }
                else
                {
                    l_result += CallChildApplet(m_WINTERAVERAGECREATESCHEMEApplet, new EventDelegate(OnWASetupDetailsClose), l_iParentKey);
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error, "NULL WASetupCollection Component in OnClickCreateWASetupDetails().");
            }

            return l_result;
        }

        #endregion

        #region OnClickModifyWASetupDetails

        /// <summary>
        /// Modify handler for detail nodes. GetContextMenuString binds it to nodes with a non-blank
        /// NodeSource, while the scheme variant below gets blank ones. Both load the selected
        /// record, set MODIFY and open it editable.
        /// </summary>
        public Result OnClickModifyWASetupDetails()
        {
            Result l_result = Result.Success;

            l_result += LoadWASetupByID();

            if (l_result.IsSuccess)
            {
                SaveStateValue(m_SVActiveContextMenuMode, "MODIFY");
                l_result += SwapWADescriptionPage(true);
            }

            return l_result;
        }

        #endregion

        #region OnClickModifyWASetupScheme

        /// <summary>
        /// Modify handler for scheme nodes. Its body is the same as OnClickModifyWASetupDetails,
        /// because SwapWADescriptionPage picks the scheme or detail page from the loaded BranchKey.
        /// </summary>
        public Result OnClickModifyWASetupScheme()
        {
            Result l_result = Result.Success;

            l_result += LoadWASetupByID();

            if (l_result.IsSuccess)
            {
                SaveStateValue(m_SVActiveContextMenuMode, "MODIFY");
                l_result += SwapWADescriptionPage(true);
            }

            return l_result;
        }
        #endregion

        #region OnClickWinterAverageSetupNode
        /// <summary>
        /// Call Inquire action Of the selected Winter Average Setup Node.
        /// </summary>
        /// <returns></returns>
        public Result OnClickWinterAverageSetupNode()
        {
            // Node-click handler. It loads the clicked record; a real node is then shown
            // read-only, and the Root shows the blank page. In both branches the Edit button is
            // disabled for users without modify access.
            Result l_result = Result.Success;
            string l_sSelectedNodeID = NullDefault.StringDefault;


            l_result += LoadWASetupByID();


            if (l_result.IsSuccess)
            {

                l_result += GetSelectedNode(out l_sSelectedNodeID);

                // The selection is trimmed before it is compared with the Root id, so padded ids
                // still count as Root.
                if (l_result.IsSuccess && !l_sSelectedNodeID.Trim().Equals(m_ROOTNodeId))
                {

                    l_result += SwapWADescriptionPage(false);

                    if (!CurrentUser.HasAccess(ManageWinterAverageApplet.m_ModifyAccess))
                    {
                        l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(ManageWinterAverageApplet.m_EDITButton, true));
                    }

                }
                else
                {
                    l_result += SwapView(ManageWinterAverageApplet.m_WINTERAVERAGEUserControlContainer, this.PagePath + m_WINTERAVERAGEBLANKPage);

                    if (!CurrentUser.HasAccess(ManageWinterAverageApplet.m_ModifyAccess))
                    {
                        l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(ManageWinterAverageApplet.m_EDITButton, true));
                    }
                }
            }

            return l_result;
        }
        #endregion
        #region OnClickRemoveWASetupScheme
        /// <summary>
        /// Call Remove action in the selected Winter Average Setup Node.
        /// </summary>
        /// <returns></returns>
        public Result OnClickRemoveWASetupScheme()
        {
            // Remove handler for both schemes and details. It loads the selected record and opens
            // a Yes/No prompt. The blank page is swapped in straight away, while deletion itself
            // waits for OnConfirmRemoveWASetup to receive the answer.
            Result l_result = Result.Success;

            l_result += LoadWASetupByID();

            if (l_result.IsSuccess)
            {
                l_result += RemoveWASetupNode();
            }

            if (l_result.IsSuccess)
            {
                l_result += SwapView(m_WINTERAVERAGEUserControlContainer, PagePath + m_WINTERAVERAGEBLANKPage);
            }

            return l_result;
        }
        #endregion

        #region OnClickWASetupFormulaPopup
        /// <summary>
        /// Launches the WinterAverageFormulaPopup applet.
        /// </summary>
        /// <returns></returns>
        public Result OnClickWASetupFormulaPopup()
        {
            // Opens the formula picker with the setup moniker, the shared event name and a
            // localized title. The chosen formula comes back through OnWASetupFormulaPopupClose.
            Result l_result = Result.Success;

            l_result += CallChildApplet(m_WINTERAVERAGEFORMULAPOPUPApplet, new EventDelegate(OnWASetupFormulaPopupClose),
                m_WINTERAVERAGESETUPMoniker, m_EVTNAME, Core.ServerApplication.Strings.LoadLocalString("FormulaPopup", this),
                0, 0, 0);

            return l_result;
        }

        #endregion
        #region OnCloseWASetup

        /// <summary>
        /// Closes the view through the base class and always reports Success.
        /// </summary>
        public Result OnCloseWASetup()
        {
            Result l_result = Result.Success;

            base.CloseView();

            return l_result;
        }

        #endregion
        #region OnConfirmRemoveWASetup
        /// <summary>
        /// Receives the answer of the remove prompt, and only an answer whose text upper-cases to
        /// "YES" proceeds. A record that still has children is not deleted, and the HASChildNodes
        /// message is shown instead. After deleting a detail, the component is reused: it is loaded
        /// with the parent scheme, and that scheme's children are re-sorted. The tree is then
        /// reloaded at the component's branch. Example: deleting detail 12 under scheme 5 loads 5
        /// (BranchKey 1); if 5 still has details, ReloadTree(1, 5) redraws Root and re-expands 5.
        /// </summary>
        public Result OnConfirmRemoveWASetup(params object[] objYesNo)
        {
            Result l_result = Result.Success;

            //check the user selection and continue only if it is yes
            if (objYesNo.Length > 0 && (Converter.CastToString(objYesNo[0])).ToUpper().Equals("YES"))
            {
                int l_iBranchID = NullDefault.IntDefault;
                bool l_bhaschid = NullDefault.BoolDefault;

                //create the WASetup detail object
                IWASetup l_objWASetupDetail = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

                if (l_objWASetupDetail != null)
                {
                    // The branch key is read before Delete, because the same component is then
                    // pointed at the parent record.
                    l_iBranchID = l_objWASetupDetail.BranchKey;

                    //Check if the record has any child before deleting
                    l_result += l_objWASetupDetail.CheckForChildren(l_objWASetupDetail.WASetupKey, ref l_bhaschid);

                    if (!l_bhaschid)
                    {
                        l_result += l_objWASetupDetail.Delete();

                        // Only detail records (branch above 1) lead to reloading and re-sorting a
                        // parent. After a scheme is deleted, the component keeps the deleted key,
                        // and the reload below runs with its BranchKey.
                        if (l_result.IsSuccess && l_iBranchID > 1)
                        {
                            l_objWASetupDetail.WASetupKey = l_iBranchID;
                            l_result += l_objWASetupDetail.LoadByKey();

                            if (l_result.IsSuccess)
                            {
                                l_result += l_objWASetupDetail.SetSortOrder(l_objWASetupDetail.WASetupKey);
                            }

                        }

                        if (l_result.IsSuccess)
                        {
                            l_result += ChecksForChildNode(l_objWASetupDetail.WASetupKey, out l_bhaschid);
                        }

                        // When the remaining parent still has children, passing its key as
                        // p_iExpandNodeUpto makes RenderWASetupTree open it again; otherwise only
                        // its branch level is redrawn.
                        if (l_result.IsSuccess && l_bhaschid != false)
                        {
                            l_result += ReloadTree(l_objWASetupDetail.BranchKey, l_objWASetupDetail.WASetupKey);
                        }
                        else
                        {
                            //Reload the tree
                            l_result += ReloadTree(l_objWASetupDetail.BranchKey, NullDefault.IntDefault);
                        }
                    }
                    else
                    {
                        l_result += DisplayMessage("HASChildNodes", NullDefault.StringDefault, null);
                    }
                }
                else
                {
                    l_result += new Result(this, ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error, "NULL WASetup Component in OnConfirmRemoveWASetup().");
                }

            }

            return l_result;
        }
        #endregion

        #region OnExpandNode
        /// <summary>
        /// Expand handler. It renders the next level under the node the user acted on, with no
        /// deeper expansion, so each expansion loads one level.
        /// </summary>
        public Result OnExpandNode()
        {
            Result l_result = Result.Success;
            string l_sSelectedNodeID = NullDefault.StringDefault;

            //Get which node is currently selected
            l_result += GetSelectedNode(out l_sSelectedNodeID);

            //Expand the selected node
            if (l_result.IsSuccess)
            {
                l_result += RenderWASetupTree(Converter.CastToInt(l_sSelectedNodeID), NullDefault.IntDefault);
            }

            return l_result;
        }

        #endregion

        #region OnWASetupCreateClose
        /// <summary>
        /// Callback from both create child applets. It acts only when the first parameter is
        /// exactly "ChildSave", compared case-sensitively. It reloads the shared component from the
        /// selected node, and in CREATE mode redraws that node's branch and expands down to it, so
        /// a newly added child appears. In MODIFY mode only the component is refreshed.
        /// </summary>
        public Result OnWASetupDetailsClose(params object[] p_parameters)
        {
            Result l_result = Result.Success;


            // Check that a child was saved and not closed via other methods. If so, set focus
            if (p_parameters != null && p_parameters.Length > 0 && Converter.CastToString(p_parameters[0]).Equals("ChildSave") && l_result.IsSuccess)
            {
                string l_sSelectedNodeID = NullDefault.StringDefault;

                l_result += GetSelectedNode(out l_sSelectedNodeID);

                if (l_result.IsSuccess)
                {
                    IWASetup l_objWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

                    if (l_objWASetup != null)
                    {
                        l_objWASetup.WASetupKey = Converter.CastToInt(l_sSelectedNodeID);
                        l_result += l_objWASetup.LoadByKey();
                    }
                    else
                    {
                        l_result += new Result(this, ResultCodesApplet.NULLComponent,
                            ResultSeverity.Error, "NULL WASetup component in complist in OnWASetupDetailsClose().");
                    }

                    if (l_result.IsSuccess)
                    {
                        string l_strActiveContextMenuMode = NullDefault.StringDefault;
                        object o_ActiveContextMenuMode = GetStateValue(m_SVActiveContextMenuMode);

                        if (o_ActiveContextMenuMode != null)
                        {
                            l_strActiveContextMenuMode = Converter.CastToString(o_ActiveContextMenuMode);

                            if (l_strActiveContextMenuMode.Equals("CREATE"))
                            {
                                l_result += ReloadTree(l_objWASetup.BranchKey, l_objWASetup.WASetupKey);
                            }
                        }
                    }
                }
            }

            return l_result;
        }

        #endregion

        #region OnWASetupFormulaPopupClose
        /// <summary>
        /// Loads the formula on returns from the popup.
        /// </summary>
        /// <param name="p_objSelectedFormula"></param>
        /// <returns></returns>
        public Result OnWASetupFormulaPopupClose(params object[] p_objSelectedFormula)
        {
            // Copies the formula chosen in the popup into the shared component's FormulaKey. The
            // selected key becomes HandlerKey, and the first selected row's gcDispName cell
            // becomes HandlerDisplayName. Nothing is stored until DefaultSaveRule runs. A
            // parameter that is not a GridState, an empty array or a null SelectedKey leaves
            // everything unchanged and adds no error; only a null array adds one.
            Result l_result = Result.Success;

            if (p_objSelectedFormula != null)
            {
                if (p_objSelectedFormula.Length > 0)
                {
                    if (p_objSelectedFormula[0] is GridState)
                    {

                        GridState grids = (GridState)p_objSelectedFormula[0];

                        if (grids != null)
                        {
                            if (grids.SelectedKey != null)
                            {
                                int l_iFormulaKey     = Core.Converter.CastToInt(grids.SelectedKey);
                                string l_strDisplayname = Core.Converter.CastToString(grids.SelectedRows[0].Cells["gcDispName"].Value);

                                IWASetup l_objWASetupDetail = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

                                if (l_objWASetupDetail != null)
                                {
                                    l_objWASetupDetail.FormulaKey.HandlerKey = l_iFormulaKey;
                                    l_objWASetupDetail.FormulaKey.HandlerDisplayName = l_strDisplayname;
                                }
                                else
                                {
                                    l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null WASetup component in CompList in OnWASetupFormulaPopupClose().");
                                }
                            }
                        }
                        else
                        {
                            l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null Grid State in OnWASetupFormulaPopupClose().");
                        }
                    }
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Null Parameter object in OnWASetupFormulaPopupClose().");
            }

            return l_result;
        }
        #endregion

        #region ReloadTree
        /// <summary>
        /// Clears a tree node's children and draws them again. Key 1 is addressed as the Root id,
        /// and any other key by its text. p_iExpandNodeUpto is passed through unchanged; for
        /// example, ReloadTree(1, 5) resets Root and also redraws the children of node 5 if 5 is
        /// one of Root's children.
        /// </summary>
        public Result ReloadTree(int p_iNodeKeyToReset, int p_iExpandNodeUpto)
        {
            Result l_result = Result.Success;

            string l_sNodeID = NullDefault.StringDefault;

            if (l_result.IsSuccess)
            {
                if (p_iNodeKeyToReset == 1)
                {
                    l_sNodeID = m_ROOTNodeId;
                }
                else
                {
                    l_sNodeID = Converter.CastToString(p_iNodeKeyToReset);
                }
            }


            // The reset command is queued even if an earlier step failed, and the re-render that
            // follows runs only on success.
            l_result += Page.AddCommand(new CmdResetNode(m_TREEWINTERAVERAGESETUPTreeId, l_sNodeID));

            if (l_result.IsSuccess)
            {
                l_result += RenderWASetupTree(p_iNodeKeyToReset, p_iExpandNodeUpto);
            }

            return l_result;
        }
        #endregion
        #region AddChildNodeContextMenu

        /// <summary>
        /// Creates Context Menu of each child nodes
        /// </summary>
        /// <param name="p_sNodeID"></param>
        /// <param name="p_sNodeName"></param>
        /// <param name="p_sNodeSource"></param>
        /// <param name="p_sParentNodeID"></param>
        /// <param name="p_bHasChildren"></param>
        /// <returns></returns>
        private Result AddChildNodeContextMenu(string p_sNodeID, string p_sNodeName, string p_sNodeSource,
                                                        string p_sParentNodeID, bool p_bHasChildren)
        {
            // Builds a node's menu from up to three entries. Create or add-to appears only if
            // DontShowCreateContextMenu allows it and the user has add access. Modify appears with
            // modify access, and Remove with remove access under the rules below. The text and
            // handler name for each entry come from GetContextMenuString, so schemes and details
            // get different handlers.
            Result l_result = Result.Success;
            string l_sDispMenuName = NullDefault.StringDefault;
            string l_sOnClickMethod = NullDefault.StringDefault;
            string l_sNodeBranch = NullDefault.StringDefault;
            bool l_bAllowCreate = NullDefault.BoolDefault;
            string l_sContextAction = NullDefault.StringDefault;

            MenuCommandCollection l_ContextMenuCommands = new MenuCommandCollection();

            //Check if the node source is available
            l_result += DontShowCreateContextMenu(p_sNodeID, p_sNodeSource, out l_bAllowCreate, out l_sNodeBranch);

            if (l_result.IsSuccess)
            {
                if (l_bAllowCreate && CurrentUser.HasAccess(m_AddAccess))
                {
                    if (p_bHasChildren)
                    {
                        // A node that already has children offers "add to" instead of "create",
                        // and it uses the account name found in the config table in place of its
                        // own node name when one was found.
                        l_sContextAction = Core.ServerApplication.Strings.LoadLocalString("ADDTO", this);

                        if (l_sNodeBranch.Trim().Length > 0)
                        {
                            p_sNodeName = l_sNodeBranch;
                        }
                    }
                    else
                    {
                        l_sContextAction = Core.ServerApplication.Strings.LoadLocalString("CREATE", this);
                    }

                    l_result += GetContextMenuString(p_sNodeName, p_sNodeSource, l_sContextAction, out l_sDispMenuName, out l_sOnClickMethod);
                    MenuCommand l_Menu = new MenuCommand(l_sDispMenuName, l_sOnClickMethod);

                    if (l_Menu != null)
                    {
                        l_ContextMenuCommands.Add(l_Menu);
                    }
                }
            }

            //Check if the Edit access is given for user
            if (CurrentUser.HasAccess(m_ModifyAccess))
            {
                l_sContextAction = Core.ServerApplication.Strings.LoadLocalString("MODIFY", this);

                l_result += GetContextMenuString(p_sNodeName, p_sNodeSource, l_sContextAction, out l_sDispMenuName, out l_sOnClickMethod);
                MenuCommand l_Menu = new MenuCommand(l_sDispMenuName, l_sOnClickMethod);
                if (l_Menu != null)
                {
                    l_ContextMenuCommands.Add(l_Menu);
                }
            }


            //Check if the node is allowed to delete. Do not allow to delete the OTHER schemes
            IWASetupCollection l_objWASetups = NewComponent(m_WINTERAVERAGESETUPSMoniker, CurrentUser) as IWASetupCollection;

            // Whether a node can be removed depends on its siblings, so all children of its parent
            // are loaded. Children of Root, which are schemes, skip this check and only need
            // remove access.
            if (l_objWASetups != null)
            {
                if (p_sParentNodeID != m_ROOTNodeId)
                {
                    string l_sOTHERNode = Core.ServerApplication.Strings.LoadLocalString("OTHERNode", this);

                    l_result += l_objWASetups.LoadChildWASetups(Converter.CastToInt(p_sParentNodeID), l_sOTHERNode);

                    if (l_result.IsSuccess)
                    {
                        foreach (IWASetup l_objWAScheme in l_objWASetups)
                        {
                            // The condition does not depend on the loop item, so the first pass
                            // decides and the break ends the loop. A node named like the OTHERNode
                            // text is removable only while it is its parent's only child, and if
                            // no siblings load, no Remove entry is added.
                            if (p_sNodeName != l_sOTHERNode || (p_sNodeName == l_sOTHERNode && l_objWASetups.Count == 1))
                            {
                                if (CurrentUser.HasAccess(m_RemoveAccess))
                                {
                                    l_sContextAction = Core.ServerApplication.Strings.LoadLocalString("REMOVE", this);

                                    l_result += GetContextMenuString(p_sNodeName, p_sNodeSource, l_sContextAction, out l_sDispMenuName, out l_sOnClickMethod);
                                    MenuCommand l_Menu = new MenuCommand(l_sDispMenuName, l_sOnClickMethod);

                                    if (l_Menu != null)
                                    {
                                        l_ContextMenuCommands.Add(l_Menu);
                                    }
                                }

                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (CurrentUser.HasAccess(m_RemoveAccess))
                    {
                        l_sContextAction = Core.ServerApplication.Strings.LoadLocalString("REMOVE", this);

                        l_result += GetContextMenuString(p_sNodeName, p_sNodeSource, l_sContextAction, out l_sDispMenuName, out l_sOnClickMethod);
                        MenuCommand l_Menu = new MenuCommand(l_sDispMenuName, l_sOnClickMethod);
                        if (l_Menu != null)
                        {
                            l_ContextMenuCommands.Add(l_Menu);
                        }
                    }
                }

                // The menu command is queued even when no entry qualified, which sends an empty
                // collection for the node.
                l_result += Page.AddCommand(new CmdAddTreeContextMenuCommands(m_TREEWINTERAVERAGESETUPTreeId, p_sNodeID, true, l_ContextMenuCommands));
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                   ResultSeverity.Error, "NULL WASetupCollection component in AddChildNodeContextMenu().");
            }

            return l_result;
        }
        #endregion

        #region AddChildNodes
        /// <summary>
        /// Adds one tree node whose id is the setup key as text, placed under the given parent id.
        /// MightHaveChildren controls its expander. The node's context menu is attached only after
        /// the add command has been queued successfully.
        /// </summary>
        private Result AddChildNodes(int p_WASetupKey, string p_sNodeName, string p_sNodeSource,
                                                            string p_sParentNodeID, bool p_bHasChildren)
        {

            Result l_result = Result.Success;
            string l_sNodeID = NullDefault.StringDefault;

            //get the Node ID
            l_sNodeID = Converter.CastToString(p_WASetupKey);
            TreeNodeWeb l_treNode = new TreeNodeWeb(l_sNodeID, p_sNodeName);

            if (l_treNode != null)
            {
                if (l_result.IsSuccess)
                {
                    l_treNode.MightHaveChildren = p_bHasChildren;
                    l_result += Page.AddCommand(new CmdAddTreeNode(m_TREEWINTERAVERAGESETUPTreeId, p_sParentNodeID, l_treNode));
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to create tree node in CreateRootNode().");
            }

            if (l_result.IsSuccess)
            {
                l_result += AddChildNodeContextMenu(l_sNodeID, p_sNodeName, p_sNodeSource, p_sParentNodeID, p_bHasChildren);
            }

            return l_result;
        }
        #endregion
        #region AddRootNodeContextMenu

        /// <summary>
        /// Create the root Node Context Menu
        /// </summary>
        /// <param name="p_sMsgID"></param>
        /// <param name="p_sOnClickContextMethod"></param>
        /// <returns></returns>
        private Result AddRootNodeContextMenu(string p_sMsgID, string p_sOnClickContextMethod)
        {
            // Gives Root a single context entry, labelled by the localized text for p_sMsgID and
            // bound to OnClickCreateWASetup. Users without add access get no Root menu at all.
            Result l_result = Result.Success;

            //Get the Create MenuName 
            string l_sCreateMenuName = GetLocalString(p_sMsgID, NullDefault.StringDefault);

            //Check if the Add access is given for user
            if (CurrentUser.HasAccess(m_AddAccess))
            {
                MenuCommand RootMenu = new MenuCommand(l_sCreateMenuName, "OnClickCreateWASetup");
                MenuCommandCollection MenuCommands = new MenuCommandCollection();

                if (MenuCommands != null)
                {
                    MenuCommands.Add(RootMenu);
                    l_result += Page.AddCommand(new CmdAddTreeContextMenuCommands(m_TREEWINTERAVERAGESETUPTreeId, m_ROOTNodeId, true, MenuCommands));
                }
            }
            return l_result;
        }
        #endregion


        #region CheckChildrenForRoot
        /// <summary>
        /// This method is called from InitialLoad to check if there are any records in the 
        /// WinterAverageScheme table.
        /// </summary>
        /// <param name="p_bHaschildren"></param>
        /// <returns></returns>
        private Result CheckChildrenForRoot(out bool p_bHaschildren)
        {
            // Tells InitialLoad whether any setup exists by loading the whole collection, not just
            // Root's children. The out value stays false when the collection cannot be created or
            // loaded.
            Result l_result = Result.Success;

            p_bHaschildren = false;

            IWASetupCollection l_objWASetupCollection = NewComponent(m_WINTERAVERAGESETUPSMoniker, CurrentUser) as IWASetupCollection;

            if (l_objWASetupCollection != null)
            {
                l_result += l_objWASetupCollection.Load();

                if (l_result.IsSuccess && l_objWASetupCollection.Count > 0)
                {
                    p_bHaschildren = true;
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                   ResultSeverity.Error, "NULL WASetupCollection Component in CheckForChildren().");
            }

            return l_result;
        }
        #endregion
        #region ChecksForChildNode
        /// <summary>
        /// Checks if the node has any children
        /// </summary>
        /// <param name="p_iWASetupkey"></param>
        /// <param name="p_bHasChildren"></param>
        /// <returns></returns>
        private Result ChecksForChildNode(int p_iWASetupkey, out bool p_bHasChildren)
        {

            // Used for every node that RenderWASetupTree draws and again after a delete. It
            // reports children when LoadChildWASetups returns at least one entry for the key. Each
            // call creates and loads a new collection, so drawing a level costs one load per
            // child.
            Result l_result = Result.Success;
            p_bHasChildren = NullDefault.BoolDefault;

            IWASetupCollection l_objWASetups  = NewComponent(m_WINTERAVERAGESETUPSMoniker, CurrentUser) as IWASetupCollection;

            if (l_objWASetups != null)
            {
                //Do not allow to create Other Schemes under Other Schemes Node
                string l_sOTHERNode = Core.ServerApplication.Strings.LoadLocalString("OTHERNode", this);

                l_result += l_objWASetups.LoadChildWASetups(p_iWASetupkey, l_sOTHERNode);

                if (l_result.IsSuccess && l_objWASetups.Count > 0)
                {
                    p_bHasChildren = true;
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                   ResultSeverity.Error, "NULL WASetupCollection Component in ChecksForChildNode().");
            }

            return l_result;
        }
        #endregion

        #region DisableButtonControls
        /// <summary>
        /// Disables the Save and Cancel buttons controls.
        /// </summary>
        /// <param name="p_bEnableFlag"></param>
        /// <returns></returns>
        private Result DisableButtonControls(bool p_bEnableFlag)
        {
            // The flag means "editing". With true, the node-name box is enabled and Save and
            // Cancel are not disabled; the inversion happens because CmdSetInternalButtonDisabled
            // takes a disabled flag. Example: true gives l_bFlag false, so Save is enabled. Edit
            // ignores the flag and follows modify access only.
            Result l_result = Result.Success;

            bool l_bFlag = NullDefault.BoolDefault;

            if (p_bEnableFlag)
            {
                l_bFlag = false;
            }
            else
            {
                l_bFlag = true;
            }

            //Disable the Open/Save/Cancel buttons from the menus as these are not needed for Schemes
            l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_NODENAMEEditBox), "enabled", p_bEnableFlag));
            l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SAVEButton, l_bFlag));

            if (!CurrentUser.HasAccess(m_ModifyAccess))
            {
                l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_EDITButton, true));
            }
            else
            {
                l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_EDITButton, false));
            }

            l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_CANCELButton, l_bFlag));


            return l_result;
        }

        #endregion
        #region DisablePageControls

        /// <summary>
        /// Walks a group area and its nested group areas, setting Enabled directly on the server
        /// controls. Edit boxes, drop-downs, checkboxes and grids follow p_bEnable, and other
        /// control types are left alone. Save is disabled on every call, including each recursive
        /// one. SwapWADescriptionPage then calls DisableButtonControls afterwards, which sets Save
        /// again.
        /// </summary>
        private Result DisablePageControls(GroupArea p_gaWASetup, bool p_bEnable, bool p_bInterimAverage)
        {
            Result l_result = Result.Success;

            l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SAVEButton, true));

            foreach (Control l_objChildControl in p_gaWASetup.Controls)
            {
                if (l_objChildControl is GroupArea)
                {
                    l_result += DisablePageControls((GroupArea)l_objChildControl, p_bEnable, p_bInterimAverage);
                }
                else if (l_objChildControl is EditBox)
                {
                    // Class average boxes are always disabled. The interim average box changes
                    // only when the interim flag is set, so when the flag is off it keeps its
                    // current state.
                    if (l_objChildControl.ID.Contains("ebClassAverage"))
                    {
                        ((EditBox)l_objChildControl).Enabled = false;
                    }
                    else if (!l_objChildControl.ID.Contains(m_INTERIMAVGEditBox) || p_bInterimAverage)
                    {
                        ((EditBox)l_objChildControl).Enabled = p_bEnable;
                    }
                }
                else if (l_objChildControl is DropDownBox)
                {
                    ((DropDownBox)l_objChildControl).Enabled = p_bEnable;
                }
                else if (l_objChildControl is CheckBox)
                {
                    ((CheckBox)l_objChildControl).Enabled = p_bEnable;
                }
                else if (l_objChildControl is Grid)
                {
                    ((Grid)l_objChildControl).Enabled = p_bEnable;
                }
            }

            return l_result;
        }

        #endregion

        #region DisplayMessage

        /// <summary>
        /// Loads a localized message by id and shows it in one of three ways. With no control id
        /// and a delegate, it opens a Yes/No box that defaults to No and sends the answer to the
        /// delegate. With no control id and no delegate, it opens a plain box. With a control id,
        /// it puts a validation message on that control. Any failure is reported as
        /// FAILEDOperation.
        /// </summary>
        private Result DisplayMessage(string p_sMessageID, string p_sControlId, EventDelegate p_eDelegate)
        {
            Result l_result = Result.Success;

            //load the Display Name 
            string l_sDisplayContent = NullDefault.StringDefault;
            l_result += Core.ServerApplication.Strings.LoadLocalString(ref l_sDisplayContent, this, p_sMessageID);

            if (l_result.IsSuccess)
            {
                if (p_sControlId == NullDefault.StringDefault)
                {
                    //Get the Dialog title
                    string l_sMessageBoxTitle = GetLocalString("TITLEMessageBox", NullDefault.StringDefault);

                    //Check if it requires a message box LEAVEBOX
                    if (p_eDelegate != null)
                    {
                        l_result += OpenMessageBox(l_sDisplayContent, CmdShowMessageBox.MessageBoxType.YesNo, l_sMessageBoxTitle, NullDefault.StringDefault, p_eDelegate, CmdShowMessageBox.MessageBoxButton.No);
                    }
                    else
                    {
                        l_result += OpenMessageBox(l_sMessageBoxTitle, l_sDisplayContent, Page);
                    }
                }
                else
                {
                    l_result += Page.AddCommand(new CmdSetValidationMsg(p_sControlId, l_sDisplayContent));
                }

                if (!l_result.IsSuccess)
                {
                    l_result += new Result(this, ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error, "Display Message failed in DisplayMessage().");
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.FAILEDOperation,
                    ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
            }

            return l_result;
        }
        #endregion

        #region DontShowCreateContextMenu
        /// <summary>
        /// this method gets the node source of the child nodes and check if all the WAAccountSchemes are 
        /// already exist for the selected node. returns p_bAllowCreate - flag to display the create context menu
        /// and p_sNodeName - node name to use in create context menu 
        /// </summary>
        /// <param name="p_sNodeID"></param>
        /// <param name="p_sNodeSource"></param>
        /// <param name="p_bAllowCreate"></param>
        /// <param name="p_sNodeName"></param>
        /// <returns></returns>
        private Result DontShowCreateContextMenu(string p_sNodeID, string p_sNodeSource, out bool p_bAllowCreate, out string p_sNodeName)
        {
            // Decides whether a node may offer create or add-to. It counts the node sources
            // already used along the node's chain of detail ancestors and compares that count with
            // the rows of the configured account-scheme table, allowing creation while fewer are
            // used. Example: a detail with one source under a scheme gives a count of 1; with
            // three configured rows, creation is allowed. When allowed, the out name is the
            // gcWASetupAccount of the row whose gcNodeSource matches, or stays default if none
            // matches.
            Result l_result = Result.Success;

            p_sNodeName = NullDefault.StringDefault;
            p_bAllowCreate = NullDefault.BoolDefault;

            ArrayList l_alWAAccountSchemes = new ArrayList();
            int l_iWASetupKey = Converter.CastToInt(p_sNodeID);
            l_result += LoadAreadyExistingNodeSources(l_iWASetupKey, ref l_alWAAccountSchemes);

            if (l_result.IsSuccess)
            {
                IWASetupCollection l_objWASetups = NewComponent(m_WINTERAVERAGESETUPSMoniker, CurrentUser) as IWASetupCollection;
                if (l_objWASetups != null)
                {
                    DataTable l_dtIWAccountSchemes = new DataTable();

                    l_result += l_objWASetups.LoadWAAccountSchemes(m_ACCOUNTWinterAverageSchemes, ref l_dtIWAccountSchemes);

                    if (l_result.IsSuccess)
                    {
                        // A scheme node (BranchKey 1) contributes no sources, so creation under it
                        // is allowed whenever the table has at least one row.
                        if (l_alWAAccountSchemes.Count >= l_dtIWAccountSchemes.Rows.Count)
                        {
                            p_bAllowCreate = false;
                        }
                        else
                        {
                            p_bAllowCreate = true;

                            foreach (DataRow l_drWA in l_dtIWAccountSchemes.Rows)
                            {
                                if (l_drWA["gcNodeSource"].Equals(p_sNodeSource))
                                {
                                    p_sNodeName = Converter.CastToString(l_drWA["gcWASetupAccount"]);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        l_result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                            "Unable to load AccountWinterAverageSchemes from the config file in DontShowCreateContextMenu().");
                    }
                }
                else
                {
                    l_result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "NULL WASetupCollection component in DontShowCreateContextMenu().");
                }
            }

            return l_result;
        }

        #endregion

        #region GetContextMenu

        /// <summary>
        /// To get each context menu string and replace with {0}, {1},{2} .. if any inside the string
        /// </summary>
        /// <param name="p_sMsgID"></param>
        /// <param name="p_sContextAction"></param>
        /// <param name="p_sNodeName"></param>
        /// <param name="p_sSchemeOrDetail"></param>
        /// <returns></returns>
        private string GetContextMenu(string p_sMsgID, string p_sContextAction, string p_sNodeName, string p_sSchemeOrDetail)
        {
            // Formats the resource text p_sMsgID with three arguments: the action word, the node
            // name, and the scheme or detail word.
            return Core.ServerApplication.Strings.LoadLocalString(p_sMsgID, this, p_sContextAction, p_sNodeName, p_sSchemeOrDetail);
        }

        #endregion

        #region GetContextMenuString

        /// <summary>
        /// To get the context string menu
        /// </summary>
        /// <param name="p_sNodeName"></param>
        /// <param name="p_sNodeSource"></param>
        /// <param name="p_sContextAction"></param>
        /// <param name="p_sContextText"></param>
        /// <param name="p_sOnClickMethod"></param>
        /// <returns></returns>
        private Result GetContextMenuString(string p_sNodeName, string p_sNodeSource, string p_sContextAction, out string p_sContextText, out string p_sOnClickMethod)
        {
            // Chooses the menu text and the name of the handler it calls. A blank or
            // whitespace-only NodeSource marks a scheme: Modify goes to OnClickModifyWASetupScheme
            // and uses the SCHEME word. A non-blank one marks a detail: Modify goes to
            // OnClickModifyWASetupDetails and uses the DETAIL word. Remove always goes to
            // OnClickRemoveWASetupScheme, and any other action becomes a create-details entry
            // using the DETAILS word.
            Result l_result = Result.Success;
            p_sContextText = NullDefault.StringDefault;
            p_sOnClickMethod = NullDefault.StringDefault;

            string l_sDetailOrScheme = NullDefault.StringDefault;
            string l_sModify = Core.ServerApplication.Strings.LoadLocalString("MODIFY", this);
            string l_sRemove = Core.ServerApplication.Strings.LoadLocalString("REMOVE", this);
            string l_sDetails = Core.ServerApplication.Strings.LoadLocalString("DETAILS", this);
            string l_sDetail = Core.ServerApplication.Strings.LoadLocalString("DETAIL", this);
            string l_sScheme = Core.ServerApplication.Strings.LoadLocalString("SCHEME", this);

            //check if it is a winter average scheme
            if (p_sNodeSource.Trim().Length == 0)
            {

                // Actions are matched against freshly loaded MODIFY and REMOVE strings, so callers
                // must pass text loaded from those same resource ids. Any other text falls through
                // to the create branch.
                if (p_sContextAction == l_sModify)
                {
                    l_sDetailOrScheme = l_sScheme;
                    p_sContextText = GetContextMenu("ContextMenuText", p_sContextAction, p_sNodeName, l_sDetailOrScheme);
                    p_sOnClickMethod = "OnClickModifyWASetupScheme";
                }
                else if (p_sContextAction == l_sRemove)
                {
                    l_sDetailOrScheme = l_sScheme;
                    p_sContextText = GetContextMenu("ContextMenuText", p_sContextAction, p_sNodeName, l_sDetailOrScheme);
                    p_sOnClickMethod = "OnClickRemoveWASetupScheme";
                }
                else
                {
                    l_sDetailOrScheme = l_sDetails;
                    p_sContextText = GetContextMenu("ContextMenuText", p_sContextAction, p_sNodeName, l_sDetailOrScheme);
                    p_sOnClickMethod = "OnClickCreateWASetupDetails";
                }
            }
            else
            {

                if (p_sContextAction == l_sModify)
                {
                    l_sDetailOrScheme = l_sDetail;
                    p_sContextText = GetContextMenu("ContextMenuText", p_sContextAction, p_sNodeName, l_sDetailOrScheme);
                    p_sOnClickMethod = "OnClickModifyWASetupDetails";
                }
                else if (p_sContextAction == l_sRemove)
                {
                    l_sDetailOrScheme = l_sDetail;
                    p_sContextText = GetContextMenu("ContextMenuText", p_sContextAction, p_sNodeName, l_sDetailOrScheme);
                    p_sOnClickMethod = "OnClickRemoveWASetupScheme";
                }
                else
                {
                    l_sDetailOrScheme = l_sDetails;
                    p_sContextText = GetContextMenu("ContextMenuText", p_sContextAction, p_sNodeName, l_sDetailOrScheme);
                    p_sOnClickMethod = "OnClickCreateWASetupDetails";
                }
            }

            return l_result;
        }
        #endregion

        #region GetLocalString
        /// <summary>
        /// Loads a localized string with one formatting argument; callers pass
        /// NullDefault.StringDefault when the text needs none.
        /// </summary>
        private string GetLocalString(string p_sMsgID, string p_sNodeName)
        {
            return Core.ServerApplication.Strings.LoadLocalString(p_sMsgID, this, p_sNodeName);
        }
        #endregion


        #region LoadAreadyExistingNodeSources
        /// <summary>
        ///  This method gets the node source of the child nodes and stores in an arraylist.
        /// </summary>
        /// <param name="p_iWASetupKey"></param>
        /// <param name="p_alWAAccountSchemes"></param>
        /// <returns></returns>
        private Result LoadAreadyExistingNodeSources(int p_iWASetupKey, ref ArrayList p_alWAAccountSchemes)
        {
            // Recursively collects NodeSource values up the branch chain. It loads each key into a
            // new IWASetup, so the shared component is not changed. A record is added and the walk
            // moves to its parent only while BranchKey is above 1, so it stops at a scheme or on
            // the first failed load.
            Result l_result = Result.Success;

            IWASetup l_objWASetup = NewComponent(m_WINTERAVERAGESETUPMoniker, CurrentUser) as IWASetup;

            if (l_objWASetup != null)
            {
                l_objWASetup.WASetupKey = p_iWASetupKey;
                l_result += l_objWASetup.LoadByKey();

                if (l_result.IsSuccess)
                {
                    if (l_objWASetup.BranchKey > 1)
                    {
                        p_alWAAccountSchemes.Add(l_objWASetup.NodeSource);
                        l_result += LoadAreadyExistingNodeSources(l_objWASetup.BranchKey, ref p_alWAAccountSchemes);
                    }
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error, "NULL WASetup Component in LoadAreadyExistingNodeSources().");
            }

            return l_result;
        }
        #endregion

        #region LoadWASetupByID

        /// <summary>
        /// Loads the selected node into the shared component only when its key is above 1.
        /// Selecting Root leaves the component as it was and still reports success.
        /// </summary>
        private Result LoadWASetupByID()
        {
            Result l_result = Result.Success;
            int l_iNodeID = NullDefault.IntDefault;

            IWASetup l_objWASetupDetail = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

            if (l_objWASetupDetail != null)
            {
                string l_sSelectedNodeID = NullDefault.StringDefault;

                //Get which node is currently selected
                l_result += GetSelectedNode(out l_sSelectedNodeID);

                if (l_result.IsSuccess)
                {
                    l_iNodeID = Welririx.Core.Converter.CastToInt(l_sSelectedNodeID);

                    if (l_iNodeID > 1)
                    {
                        l_objWASetupDetail.WASetupKey = l_iNodeID;
                        l_result += l_objWASetupDetail.LoadByKey();
                    }
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error, "NULL WASetup Component in LoadWASetupByID().");
            }

            return l_result;
        }

        #endregion
        #region RemoveWASetupNode
        /// <summary>
        /// This method confirms to Remove the Winter Average scheme/detail.
        /// </summary>
        /// <returns></returns>
        private Result RemoveWASetupNode()
        {
            // Shows the confirmation prompt only; the delete happens in OnConfirmRemoveWASetup
            // when the user answers.
            Result l_result = Result.Success;

            //Prompt the user for confirmation to delete the Node.
            l_result += DisplayMessage("REMOVEConfirm", NullDefault.StringDefault, new EventDelegate(OnConfirmRemoveWASetup));

            return l_result;
        }

        #endregion
        #region RenderWASetupTree
        /// <summary>
        /// Retreives all the nodes information to create the tree.
        /// </summary>
        /// <returns></returns>
        private Result RenderWASetupTree(int p_iBranchKey, int p_iExpandNodeUpto)
        {
            // Draws the children of one branch. The parent id is the key as text, or the Root id
            // for keys up to 1, and in that Root case the Root menu is added too. Each child is
            // added with its own has-children flag and menu. If p_iExpandNodeUpto equals one
            // child's key, that child's children are drawn after the loop, one level deeper only.
            // Example: (1, 5) draws schemes 3, 5 and 9 under Root, then the details under node
            // "5". When there are no children, the parent is marked as having none.
            Result l_result = Result.Success;
            bool l_bhaschid = NullDefault.BoolDefault;
            string l_sParentNodeID = NullDefault.StringDefault;


            l_sParentNodeID = m_ROOTNodeId; 

            if (p_iBranchKey > 1)
            {
                l_sParentNodeID = Converter.CastToString(p_iBranchKey);
            }
            else
            {
                l_result += AddRootNodeContextMenu("CREATEWASetup", "OnClickContextMenuAddWASetup");

            }


            IWASetupCollection l_objWASetups  = NewComponent(m_WINTERAVERAGESETUPSMoniker, CurrentUser) as IWASetupCollection;

            if (l_objWASetups != null)
            {
                //Do not allow to create Other Schemes under Other Schemes Node
                string l_sOTHERNode =  Core.ServerApplication.Strings.LoadLocalString("OTHERNode", this);

                l_result += l_objWASetups.LoadChildWASetups(p_iBranchKey, l_sOTHERNode);

                if (l_result.IsSuccess && l_objWASetups.Count > 0)
                {

                    bool l_bExpandNode = NullDefault.BoolDefault;

                    foreach (IWASetup l_objWASetupDetail in l_objWASetups)
                    {
                        if (l_objWASetupDetail.WASetupKey == p_iExpandNodeUpto)
                        {
                            l_bExpandNode = true;
                        }

                        l_result += ChecksForChildNode(l_objWASetupDetail.WASetupKey, out l_bhaschid);
    
                        if (l_result.IsSuccess)
                        {
                            l_result += AddChildNodes(l_objWASetupDetail.WASetupKey, l_objWASetupDetail.NodeName,
                                               l_objWASetupDetail.NodeSource, l_sParentNodeID, l_bhaschid);
                        }

                    }

                    // The expansion is checked after all siblings are added, so the expanded node
                    // already exists in the tree when its children are added under it.
                    if (l_bExpandNode)
                    {
                        l_result += RenderWASetupTree(p_iExpandNodeUpto, NullDefault.IntDefault);
                    }
                }
                else
                {
                    l_result += Page.AddCommand(new CmdNoMoreTreeNodes(m_TREEWINTERAVERAGESETUPTreeId, l_sParentNodeID));
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                     ResultSeverity.Error, "NULL WASetupCollection Component in RenderWASetupTree().");
            }

            return l_result;
        }

        #endregion

        #region SetTabTitle
        /// <summary>
        /// This method is called from InitialLoad to set the tab title.
        /// </summary>
        /// <returns></returns>
        private Result SetTabTitle()
        {
            // Sets the localized tab title and then disables Save, so the screen opens with
            // nothing to save.
            Result l_result = Result.Success;

            l_result += SetViewTabTitle(GetLocalString("TabTitle", NullDefault.StringDefault));

            if (l_result.IsSuccess)
            {
                //Disable the Open/Save/Cancel buttons from the menus as these are not needed for Schemes
                l_result += Page.AddCommand(new CmdSetInternalButtonDisabled(m_SAVEButton, true));
            }

            return l_result;
        }
        #endregion
        #region SwapWADescriptionPage

        /// <summary>
        /// Shows the shared component in the description area. A BranchKey above 1 loads the detail
        /// page, where the group area's controls follow the flag and the interim box is emptied
        /// when interim average is off. Any other BranchKey loads the scheme-name page, where the
        /// name box follows the flag and receives focus. The Save, Cancel and Edit buttons are set
        /// last, after the page controls.
        /// </summary>
        private Result SwapWADescriptionPage(bool p_bControlEnableFlag)
        {
            Result l_result = Result.Success;
            string l_sSelectedNodeID = NullDefault.StringDefault;
            bool l_bInterimAverageFlag = NullDefault.BoolDefault;

            //Get which node is currently selected
            l_result += GetSelectedNode(out l_sSelectedNodeID);

            IWASetup l_objWASetup = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

            if (l_objWASetup != null)
            {
                if (l_objWASetup.BranchKey > 1)
                {
                    l_bInterimAverageFlag = l_objWASetup.UseInterimAverage;
                    l_result += SwapView(m_WINTERAVERAGEUserControlContainer, PagePath + m_WASETUPMODIFYDETAILSPage);

                    if (l_result.IsSuccess)
                    {
                        //clear the interim average if flag is not set
                        if (!l_bInterimAverageFlag)
                        {
                            l_result += Page.AddCommand(new CmdSetControlValue(GetDecoratedName(m_INTERIMAVGEditBox), NullDefault.StringDefault));
                        }

                        // gaMain is the detail page's main group area, and its nested group areas
                        // are handled by the recursion in DisablePageControls.
                        GroupArea gaMain = FindControl("gaMain") as GroupArea;

                        l_result += DisablePageControls(gaMain, p_bControlEnableFlag, l_bInterimAverageFlag);
                    }

                }
                else
                {
                    l_result += SwapView(m_WINTERAVERAGEUserControlContainer, PagePath + m_WINTERAVERAGESCHEMENAMEPage);

                    if (l_result.IsSuccess)
                    {
                        //Disable the Open/Save/Cancel buttons from the menus as these are not needed for Schemes
                        l_result += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(m_NODENAMEEditBox), "enabled", p_bControlEnableFlag));
                        l_result += Page.AddCommand(new CmdSetFocus(GetDecoratedName(m_NODENAMEEditBox)));
                    }
                }

                if (l_result.IsSuccess)
                {
                    l_result += DisableButtonControls(p_bControlEnableFlag);
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error, "NULL WASetup Component in SwapWADescriptionPage().");
            }

            return l_result;
        }
        #endregion

        #region ValidateFormula
        /// <summary>
        /// Returns the formula for the given name.
        /// </summary>
        /// <returns></returns>
        private Result ValidateFormula(out bool p_bIsValid)
        {
            // Resolves a typed formula name into a stored formula. A non-blank name is looked up
            // through AppletUtilities; a key above 1 is accepted, written back together with the
            // returned name, and the result is marked valid. Otherwise a validation message is
            // placed on the formula box. A blank name clears FormulaKey, and the result stays at
            // NullDefault.BoolDefault.
            Result l_result = Result.Success;
            p_bIsValid = NullDefault.BoolDefault;

            IWASetup l_objWASetupDetail = CompList.GetByID(m_WASETUPDETAILS) as IWASetup;

            if (l_objWASetupDetail != null)
            {
                if (l_objWASetupDetail.FormulaKey.HandlerDisplayName.Trim().Length > 0)
                {
                    int l_iFormulaKey = NullDefault.IntDefault;
                    string l_sFormulaName = NullDefault.StringDefault;

                    AppletUtilities l_objWAFormula = new AppletUtilities();

                    l_result += l_objWAFormula.ValidateFormula(CurrentUser, m_WINTERAVERAGESETUPMoniker, m_EVTNAME,
                        l_objWASetupDetail.FormulaKey.HandlerDisplayName, out l_iFormulaKey, out l_sFormulaName);

                    if (l_result.IsSuccess)
                    {
                        if (l_iFormulaKey > 1)
                        {
                            l_objWASetupDetail.FormulaKey.HandlerKey = l_iFormulaKey;
                            l_objWASetupDetail.FormulaKey.HandlerDisplayName = l_sFormulaName;
                            p_bIsValid = true;
                        }
                        else
                        {
                            l_result += Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(m_FORMULAEditbox), Core.ServerApplication.Strings.LoadLocalString("InvalidFormulaName", this)));
                        }
                    }
                    else
                    {
                        l_result += new Result(this, ResultCodesApplet.NULLComponent,
                            ResultSeverity.Error, "Could not validate the formula name in OnFormulaChange().");
                    }
                }
                else
                {
                    l_result += l_objWASetupDetail.FormulaKey.Clear();
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                        ResultSeverity.Error, "Null WASetup component in CompList in OnFormulaChange().");
            }

            return l_result;
        }
        #endregion
        #region ValidateMonths

        /// <summary>
        /// Valid when at least one of the twelve month flags is set; otherwise it shows
        /// MONTHNotSelected and returns invalid.
        /// </summary>
        private Result ValidateMonths(IWASetup p_objWASetupDetail, out bool p_bIsValid)
        {
            Result l_result = Result.Success;
            p_bIsValid = NullDefault.BoolDefault;

            if (p_objWASetupDetail.UseJanAsWinterMonth || p_objWASetupDetail.UseFebAsWinterMonth || p_objWASetupDetail.UseMarchAsWinterMonth
                || p_objWASetupDetail.UseAprilAsWinterMonth || p_objWASetupDetail.UseMayAsWinterMonth || p_objWASetupDetail.UseJunAsWinterMonth
                || p_objWASetupDetail.UseJulyAsWinterMonth || p_objWASetupDetail.UseAugAsWinterMonth || p_objWASetupDetail.UseSepAsWinterMonth
                || p_objWASetupDetail.UseOctAsWinterMonth || p_objWASetupDetail.UseNovAsWinterMonth || p_objWASetupDetail.UseDecAsWinterMonth)
            {
                p_bIsValid = true;
            }
            else
            {
                l_result += DisplayMessage("MONTHNotSelected", NullDefault.StringDefault, null);
            }

            return l_result;
        }

        #endregion
        #region ValidatePriority

        /// <summary>
        /// Interim average takes priority. When it is chosen, its value must differ from
        /// NullDefault.DoubleDefault, even if class average or copy-from-previous is also set.
        /// Without interim average, either of those two options is enough. With none of the three,
        /// PRIORITYNotSelected is shown.
        /// </summary>
        private Result ValidatePriority(IWASetup p_objWASetupDetail, out bool p_bIsValid)
        {
            Result l_result = Result.Success;
            p_bIsValid = NullDefault.BoolDefault;

            if (p_objWASetupDetail.UseInterimAverage)
            {
                if (p_objWASetupDetail.InterimAverage != NullDefault.DoubleDefault)
                {
                    p_bIsValid = true;
                }
                else
                {
                    l_result += DisplayMessage("NONZero", NullDefault.StringDefault, null);
                } 
            }
            else if (p_objWASetupDetail.UseClassAverage || p_objWASetupDetail.CopyFromPreviousAccount)
            {
                p_bIsValid = true;
            }
            else
            {
                l_result += DisplayMessage("PRIORITYNotSelected", NullDefault.StringDefault, null);
            }

            return l_result;
        }

        #endregion

        #region ValidateUserInputs

        /// <summary>
        /// Months are checked only after the priority check passes, so one save shows at most one
        /// of these messages. The final outcome is the last check that ran.
        /// </summary>
        private Result ValidateUserInputs(IWASetup p_objWASetupDetail, out bool p_bIsValid)
        {
            Result l_result = Result.Success;
            p_bIsValid = NullDefault.BoolDefault;

            l_result += ValidatePriority(p_objWASetupDetail, out p_bIsValid);

            if (l_result.IsSuccess)
            {
                //validate months if priority is valid
                if (p_bIsValid)
                {
                    l_result += ValidateMonths(p_objWASetupDetail, out p_bIsValid);
                }
            }

            return l_result;
        }

        #endregion

        #region ValidateWASetupNode
        /// <summary>
        /// Rejects a name that already exists, compared case-sensitively, when the match is a
        /// scheme (BranchKey 1) or when the record being saved still has a default BranchKey. The
        /// check is skipped in MODIFY mode. On a clash it shows ALREADYExistSetup and stops
        /// looking. Afterwards a default BranchKey is set to 1, so a new record without a parent is
        /// saved as a scheme under Root. Example: creating "North" while scheme "North" exists
        /// gives invalid, and DefaultSaveRule skips Add.
        /// </summary>
        private Result ValidateWASetupNode(IWASetup p_objWASetupDetail, out bool p_bIsValid)
        {
            Result l_result = Result.Success;
            p_bIsValid = true;

            IWASetupCollection l_objWASetupCollection = NewComponent(m_WINTERAVERAGESETUPSMoniker, CurrentUser) as IWASetupCollection;

            if (l_objWASetupCollection != null)
            {
                l_result += l_objWASetupCollection.Load();

                if (l_result.IsSuccess)
                {
                    if (l_objWASetupCollection.Count > 0)
                    {
                        foreach (IWASetup l_objWASetup in l_objWASetupCollection)
                        {
                            if (l_objWASetup.NodeName.Equals(p_objWASetupDetail.NodeName))
                            {
                                //do not validate for schemes but for BranchKey equal to 1 
                                if (l_objWASetup.BranchKey == 1 || p_objWASetupDetail.BranchKey == NullDefault.IntDefault)
                                {
                                    if (!((string)GetStateValue(m_SVActiveContextMenuMode)).Equals("MODIFY"))
                                    {
                                        p_bIsValid = false;
                                        l_result += DisplayMessage("ALREADYExistSetup", NullDefault.StringDefault, null);
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (p_objWASetupDetail.BranchKey == NullDefault.IntDefault)
                    {
                        p_objWASetupDetail.BranchKey = 1;
                    }
                }
            }
            else
            {
                l_result += new Result(this, ResultCodesApplet.NULLComponent,
                    ResultSeverity.Error, "NULL WASetup in ValidateWASetupNode().");
            }

            return l_result;
        }
        #endregion
    }
}
