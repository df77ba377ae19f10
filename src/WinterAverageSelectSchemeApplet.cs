namespace Welririx.Billing
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Linq;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Utils;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data.BlockSupport;
    using Welririx.Core.Data.Orm;
    using Welririx.Core.Data.Paging;
    using Welririx.Core.ServerApplication;

    /// <summary>
    /// This class is the code behind for the winter average node selection visual applet.
    /// </summary>
    [Serializable()]
    public class WinterAverageSelectSchemeApplet : ChildVisualApplet
    {
        /// <summary>
        /// CompList key for the working WASetup. SetDefaultValues registers it under this key and
        /// every other method looks it up by the same key.
        /// </summary>
        private const string m_WASETUPDETAIL = "WASetupDetails";
        private const string m_WASETUPMoniker = "Welririx.Billing.WASetup";
        private const string m_WASETUPSMoniker = "Welririx.Billing.WASetupCollection";
        /// <summary>
        /// The same page serves as this applet's PageUrl and as the modal window that
        /// OpenChildWindow opens.
        /// </summary>
        private const string m_WASETUPSELECTDETAILPage = "WinterAverageSelectScheme.aspx";
        /// <summary>
        /// Both FindControl and GetControlValueContaining look up the node grid by this ID.
        /// </summary>
        private const string m_NODEDETAILSGrid = "gdNodeInfo";

        /// <summary>
        /// Url to the visual for this Applet.
        /// </summary>
        protected override string PageUrl
        {
            get { return PagePath + "/" + m_WASETUPSELECTDETAILPage; }
        }

        /// <summary>
        /// Applet specific result codes.
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Result codes this applet attaches to the error results it adds.
            /// </summary>
            public const long NULLComponent = 0;
            public const long FAILEDOperation = 1;
            public const long NOTFOUNDControl = 2;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public WinterAverageSelectSchemeApplet()
            : base() { }

        /// <summary>
        /// Sets the initial default values for the applet instance.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result += base.SetDefaultValues();

            if (result.IsSuccess == true)
            {
                // Later lookups by m_WASETUPDETAIL return null unless this registration succeeded.
                IWASetup objWASetupDetail = this.NewComponent(m_WASETUPMoniker, this.CurrentUser) as IWASetup;

                if (objWASetupDetail != null)
                {
                    this.CompList.Add(objWASetupDetail, m_WASETUPDETAIL);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "NULL WASetup component in SetDefaultValues().");
                }
            }
            return result;
        }

        /// <summary>
        /// Cleans up any states in the applet.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Initial view of the applet by passing in information
        /// to populate the display.
        /// </summary>
        /// <param name="p_objWASetupDetail">(object)WASetup Component</param>
        /// <returns>The result of the operation.</returns>
        public Result InitView(IWASetup p_objWASetupDetail)
        {
            Result result = Result.Success;

            //Copy the member values of the WASetup Component.
            IWASetup objWASetupDetail = this.CompList.GetByID(m_WASETUPDETAIL) as IWASetup;
            if(objWASetupDetail != null)
            {
                if(p_objWASetupDetail != null)
                {
                    // Copies the caller's values into the registered component rather than storing
                    // the caller's instance.
                    result += objWASetupDetail.CopyFrom(p_objWASetupDetail);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "NULL WASetup component in InitView().");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "NULL WASetup component in InitView().");
            }

            // Open the child window to allow users to select different nodes/schemes
            if (result.IsSuccess == true)
            {
                // This relies on the error results above clearing IsSuccess, so a null parameter
                // is never dereferenced here.
                result += OpenChildWindow(p_objWASetupDetail.NodeSource);
            }

            return result;
        }

        /// <summary>
        /// Performs the InitialLoad for this applet.  This is an extension of the 
        /// IAppletInterface.
        /// </summary>
        /// <returns>A Welririx.Core.Result instance capturing any errors/warnings that occurred during the method.</returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            if (result.IsSuccess == true)
            {
                // The base load runs first so the grid load below works on an initialised applet.
                result += base.InitialLoad();
            }

            if (result.IsSuccess == true)
            {
                // Load the child grid with available nodes for the account node schemes
                result += LoadChildGridForAccountSchemes();
            }

            return result;
        }

        /// <summary>
        /// Default rule for the close event of the calling page.  This method gets called 
        /// automatically when the close button is clicked on a page event defined in the calling 
        /// applet.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public override Result DefaultCloseRule()
        {
            Result result = Result.Success;

            result += this.CloseView(true, null);

            return result;
        }

        /// <summary>
        /// Default rule for the select event of the calling page.  This method gets called 
        /// automatically when the select button is clicked on a page event defined in the calling 
        /// applet.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public override Result DefaultSelectRule()
        {
            Result result = Result.Success;
            bool bHasOtherNode = NullDefault.BoolDefault;

            // Get the other node from WASETUP table, if there is no other node, then the user needs
            // to add one
            result += this.GetOtherNode(out bHasOtherNode);

            if (result.IsSuccess == true)
            {
                // Extract the selected grid values and populate the WASetup table.
                GridState objGridState = this.GetControlValueContaining(m_NODEDETAILSGrid) as GridState;
                if (objGridState != null)
                {
                    if (objGridState.SelectedRows.Count > 0)
                    {
                        string sWAAccount;
                        foreach (GridState.GridRow objRow in objGridState.SelectedRows)
                        {
							// The "gcWASetupAccount" cell matches the column that BindChildGrid
							// and LoadChildGridForAccountSchemes create, so renaming one means
							// renaming all three.
							sWAAccount = Welririx.Core.Converter.CastToString(objRow.Cells["gcWASetupAccount"].Value);
							// Each selected row becomes its own WASetup. Results accumulate, so
							// the loop keeps going after a failed row.
							result += this.AddToWASetup(sWAAccount);
                        }
                    }
                    else
                    {
                        // Display message for no rows selected in the grid.
                        if (bHasOtherNode == true)
                        {
                            result += this.DisplayMessage("ROWNotSelectedInGrid", NullDefault.StringDefault);
                        }
                    }

                    // If there is no other node, then add the OTHER node WASetup and close this view
                    if (result.IsSuccess == true && (objGridState.SelectedRows.Count > 0 || bHasOtherNode == false))
                    {
                        if (bHasOtherNode == false)
                        {
                            // This is the same "OTHERNode" string that GetOtherNode matches on, so
                            // the two must stay in step. It is added after the selected rows,
                            // which keeps OTHER as the last node.
                            string sNodeName = ServerApplication.Strings.LoadLocalString("OTHERNode", this);

							result += this.AddToWASetup(sNodeName);
                        }

                        // Close the child view in parent's context
                        if (result.IsSuccess == true)
                        {
                            // The window is closed as modal with "ChildSave", the same name the
                            // parent receives.
                            result += this.CloseModalView(true, "ChildSave");
                        }
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                        "Unable to find NodeDetailGrid control in DefaultSelectRule().");
                }
            }
            return result;
        }

        #region PrivateMembers

        /// <summary>
        /// Populate the WASetup with the Wizard selections (Winter Average Scheme, Nodes created, Account Node Summary)
        /// </summary>
        /// <param name="p_sNodeName">(string) name of the node to add.</param>
        /// <returns>The result of the operation.</returns>
        private Result AddToWASetup(string p_sNodeName)
        {
            Result result = Result.Success;

            // A fresh component is created for every node added, so the root detail is never
            // changed by the insert.
            IWASetup objWASetup = this.NewComponent(m_WASETUPMoniker, this.CurrentUser) as IWASetup;
            if (objWASetup != null)
            {
                IWASetup objWASetupDetail = this.CompList.GetByID(m_WASETUPDETAIL) as IWASetup;

                /* Copy the data from the current WASetup object with the current WASetup as branch, and node name */
                if (objWASetupDetail != null)
                {
                    result += objWASetup.CopyFrom(objWASetupDetail);
                    // The copied values are kept except the name, and the new record becomes a
                    // child of the root through BranchKey = root WASetupKey.
                    objWASetup.NodeName = p_sNodeName;
                    objWASetup.BranchKey = objWASetupDetail.WASetupKey;
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "Null WASetup Component in AddToWASetup().");
                }

                // Save the current node name, winter average scheme
                result += objWASetup.Add();

                /* Update the sort order for the root node WASetup */
                if (result.IsSuccess == true)
                {
                    // Sort order is reset on the root after each add. This is reached only on
                    // success, which implies objWASetupDetail was found.
                    result += objWASetupDetail.SetSortOrder(objWASetupDetail.WASetupKey);
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "Null WASetup Component in AddToWASetup().");
            }

            return result;
        }

        /// <summary>
        /// Bind the child grid starting at the given branch for
        /// the operation given.
        /// </summary>
        /// <param name="p_dtWAAccountDetails">(DataTable) populated with data to bind to child grid.</param>
        /// <returns>The result of the operation.</returns>
        private Result BindChildGrid(ref DataTable p_dtWAAccountDetails)
        {
            Result result = Result.Success;
            IWASetup objWASetup = this.CompList.GetByID(m_WASETUPDETAIL) as IWASetup;

            // Get the node source name from this method, which can be used to name the column header
            if (objWASetup != null)
            {
				string sNodeSource = objWASetup.NodeSource;
				// NodeSource needs at least one '.'. Otherwise sNodeValues[1] below is out of
				// range. For example, "X.Y" gives the column header "X Y".
				string[] sNodeValues = sNodeSource.Split('.');

                // Populate the node details for the node selected
                object objDetailGrid = this.FindControl(m_NODEDETAILSGrid);
                if (objDetailGrid != null)
                {
                    Grid grdDetails = (Grid)objDetailGrid;

                    // Set the grid attributes
                    grdDetails.SortColumn = p_dtWAAccountDetails.Columns[0].ColumnName; 
                    // Grid width 370 leaves room for the 175-wide account column.
                    grdDetails.Width = 370;

                    // This is generic, because gcWASetupAccount property is not static
                    GridColumn grdSourceColumn = new GridColumn("gcWASetupAccount", sNodeValues[0] + " " + sNodeValues[1]);
                    grdSourceColumn.Width = 175;
                    grdSourceColumn.CanUpdate = false;

                    grdDetails.Columns.Add(grdSourceColumn);

					result += grdDetails.AddData(p_dtWAAccountDetails);
                }
                else
                {
                    // Fallback used when the Grid control itself isn't found: data is bound
                    // through the grid's GridState instead.
                    object objGrid = this.GetControlValueContaining(m_NODEDETAILSGrid);
                    if (objGrid != null)
                    {
						GridState objGridState = (GridState)objGrid;
						result += objGridState.AddData(p_dtWAAccountDetails);
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                            "Unable to find List control in BindChildGrid().");
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "NULL WASetup Component in BindChildGrid().");
            }

            return result;
        }

        /// <summary>
        /// Set the node list to show in the child window
        /// </summary>
        /// <param name="p_objWASetupDetails">(IWASetupCollection) WASetup collection component.</param>
        /// <param name="p_dtWAAccountDetails">(DataTable) table to fill with the available nodes.</param>
        /// <returns>The result of the operation.</returns>
        private Result BuildNodeList(ref IWASetupCollection p_objWASetupDetails, ref DataTable p_dtWAAccountDetails)
        {
            Result result = Result.Success;
            DataSetPager objWAAccountSchemeList = null;
            ArrayList arrLstWAAccountSchemes = new ArrayList();

            // Get the root node level WASetup object
            IWASetup objWASetupDetail = this.CompList.GetByID(m_WASETUPDETAIL) as IWASetup;

            // Get the current winter average existing nodes
            if (objWASetupDetail != null)
            {
                // Populate the array list with the node names that are already associated with this WA scheme
                result += this.LoadAreadyExistingNodes(objWASetupDetail.WASetupKey, ref arrLstWAAccountSchemes);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                   "NULL WASetup Component in BuildNodeList().");
            }

            if (result.IsSuccess == true)
            {
                // Passes the names already attached to this scheme along with the node source.
                // objWAAccountSchemeList is only assigned by this call.
                result += objWASetupDetail.LoadNodeDetailList(objWASetupDetail.NodeSource, ref objWAAccountSchemeList, arrLstWAAccountSchemes);
            }

            // Add the final results to the data table for the child nodes list
            if (result.IsSuccess == true && objWAAccountSchemeList.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow objWANodeRow in objWAAccountSchemeList.Tables[0].Rows)
                {
                    // Skip already added node.
                    if (!Welririx.Core.Converter.CastToString(objWANodeRow[0]).ToUpper().Equals(objWASetupDetail.NodeName.ToUpper()))
                    {
                        // Only the first column, gcWASetupAccount, gets a value. gcQualifiedColumn
                        // and gcNodeSource stay DBNull.
                        p_dtWAAccountDetails.Rows.Add(Welririx.Core.Converter.CastToString(objWANodeRow[0]));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Method used to display validation messages if an error has occurred.
        /// </summary>
        /// <param name="p_strMsgID">The message to display.</param>
        /// <param name="p_strControlID">The control to place the message over.</param>
        /// <returns>The result of the operation.</returns>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result result = Result.Success;

            string sMessage = NullDefault.StringDefault;
            result += ServerApplication.Strings.LoadLocalString(ref sMessage, this, p_strMsgID);
            if (result.IsSuccess == true)
            {
                // An empty control ID shows a message box. Otherwise the message is set as a
                // validation message on the decorated control. DefaultSelectRule always passes the
                // empty ID.
                if (p_strControlID.Equals(NullDefault.StringDefault) == true)
                {
                    result += this.OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.Exclamation);
                }
                else
                {
                    result += this.Page.AddCommand(new CmdSetValidationMsg(GetDecoratedName(p_strControlID),
                        sMessage));
                }

                // A generic error is added on top of whatever failure the display call returned.
                if (result.IsSuccess == false)
                {
                    result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                        "Display Message failed in DisplayMessage().");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Unable to read resource file in DisplayMessage().");
            }

            return result;
        }

        /// <summary>
        /// Get the 'OTHER' node if exists in WASETUP table, this has to be the last node set in WASETUP
        /// </summary>
        /// <param name="p_bHasOtherNode">(bool) specifies whether WASETUP has OTHER node</param>
        /// <returns>The result of the operation.</returns>
        private Result GetOtherNode(out bool p_bHasOtherNode)
        {
            Result result = Result.Success;
            // Defaults to false, which is also the value returned when a lookup fails.
            p_bHasOtherNode = NullDefault.BoolDefault;
            IWASetupCollection objWASetupDetails = this.NewComponent(m_WASETUPSMoniker, this.CurrentUser) as IWASetupCollection;

            if (objWASetupDetails != null)
            {
                IWASetup objWASetupDetail = this.CompList.GetByID(m_WASETUPDETAIL) as IWASetup;
                if (objWASetupDetail != null)
                {
                    // This is the localized name the scheme's OTHER node is stored under.
                    string sNodeNameOTHER = ServerApplication.Strings.LoadLocalString("OTHERNode", this);

                    // Get all the WA Scheme's current nodes
                    result += objWASetupDetails.LoadChildWASetups(objWASetupDetail.WASetupKey, sNodeNameOTHER);

                    if (result.IsSuccess == true)
                    {
                        if (objWASetupDetails.Count > 0)
                        {
                            foreach (IWASetup objRow in objWASetupDetails)
                            {
                                // This match is exact and case-sensitive, unlike the ToUpper
                                // comparison in BuildNodeList.
                                if (objRow.NodeName.Equals(sNodeNameOTHER))
                                {
                                    p_bHasOtherNode = true;
                                    // One match is enough; the loop stops at the first OTHER node.
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "NULL WASetup Component in GetOtherNode().");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "NULL WASetupCollection Component in GetOtherNode().");
            }
            return result;
        }

        /// <summary>
        /// Get the existing node summary for creating the given WASetup level WAScheme
        /// </summary>
        /// <param name="p_iWASetupKey">(int) WASetup key, which was given in the wizard initial view</param>
        /// <param name="p_arrLstWAAccountSchemes">(ArrayList) populated with the names of all the existing nodes for this scheme</param>
        /// <returns>The result of the operation.</returns>
        private Result LoadAreadyExistingNodes(int p_iWASetupKey, ref ArrayList p_arrLstWAAccountSchemes)
        {
            Result result = Result.Success;
            IWASetupCollection objWASetupDetails = this.NewComponent(m_WASETUPSMoniker, this.CurrentUser) as IWASetupCollection;

            if (objWASetupDetails != null)
            {
                string sNodeNameOTHER = ServerApplication.Strings.LoadLocalString("OTHERNode", this);

                // Get all the WA Scheme's current nodes
                result += objWASetupDetails.LoadChildWASetups(p_iWASetupKey, sNodeNameOTHER);

                if (result.IsSuccess == true)
                {
                    if (objWASetupDetails.Count > 0)
                    {
                        foreach (IWASetup objRow in objWASetupDetails)
                        {
                            // Each child node's name is added once for each record loaded, and
                            // duplicates are not removed.
                            p_arrLstWAAccountSchemes.Add(objRow.NodeName);
                        }
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "NULL WASetupCollection Component in LoadAreadyExistingNodes().");
            }
            return result;
        }

        /// <summary>
        /// Loads the child grid with available values to the user to choose from.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        private Result LoadChildGridForAccountSchemes()
        {
            Result result = Result.Success;

            IWASetupCollection objWASetupDetails = this.NewComponent(m_WASETUPSMoniker, this.CurrentUser) as IWASetupCollection;
            
            if (objWASetupDetails != null)
            {
                // The column names here must match those used by BindChildGrid and
                // DefaultSelectRule.
                DataTable objWAAccountDetails = new DataTable();

                // Add columns to the new table.
                objWAAccountDetails.Columns.Add("gcWASetupAccount", typeof(string));
                objWAAccountDetails.Columns.Add("gcQualifiedColumn", typeof(string));
                objWAAccountDetails.Columns.Add("gcNodeSource", typeof(string));

                if (result.IsSuccess == true)
                {
                    // The grid is bound only if the list was built without errors.
                    result += BuildNodeList(ref objWASetupDetails, ref objWAAccountDetails);
                }

                if (result.IsSuccess == true)
                {
                    result += BindChildGrid(ref objWAAccountDetails);
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "NULL WASetupCollection component in LoadChildGridForAccountSchemes().");
            }
            return result;
        }

        /// <summary>
        /// Opens the child window to show the node selection grid.
        /// </summary>
        /// <param name="p_sNodeSource">account, note that it does not have schema level</param>
        /// <returns>The resut of the operation.</returns>
        private Result OpenChildWindow(string p_sNodeSource)
        {
            Result result = Result.Success;

            IWASetup objWASetupDetail = this.CompList.GetByID(m_WASETUPDETAIL) as IWASetup;
            if (objWASetupDetail != null)
            {
                IWASetup objWASetup = this.NewComponent(m_WASETUPMoniker, this.CurrentUser.UserInfo) as IWASetup;
                if (objWASetup != null)
                {
                    // Loads the branch record of the current detail. The window opens only if that
                    // load succeeds.
                    objWASetup.WASetupKey = objWASetupDetail.BranchKey;

                    result += objWASetup.LoadByKey();

                    if (result.IsSuccess == true)
                    {
                        // Set some dimensions of the window
                        string sTitle = ServerApplication.Strings.LoadLocalString("TITLEWASetpSelectDetail", this);
                        // The window is 400 by 536 and uses the same page as PageUrl.
                        result += this.OpenModalWindow(PagePath + "/" + m_WASETUPSELECTDETAILPage, 400, 536, sTitle);
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "NULL WASetup component in OpenChildWindow().");
                }
            } 
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "NULL WASetup component in OpenChildWindow().");
            }
            
            return result;
        }

        #endregion
    }
}
