namespace Welririx.Billing
{
    using System;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;

    /// <summary>
    /// This class provides the web UI for the Selection of WinterAverage Formulas.
    /// </summary>
    public class WinterAverageFormulaPopupApplet : ChildVisualApplet
    {
        /// <summary>
        /// The m_HANSENEVENT moniker
        /// </summary>
        public const string m_HANSENEVENTMoniker = "Welririx.Core.WelririxEvent";     //// WelririxEvent component key
        /// <summary>
        /// The m_EVENTHANDLER moniker
        /// </summary>
        public const string m_EVENTHANDLERMoniker = "Welririx.Core.EventHandler";

        /// <summary>
        /// The m_CODEEVENT applet
        /// </summary>
        public const string m_CODEEVENTApplet = "Welririx.EventMaintenance.CodeEventApplet";      //// CodeEvent applet key   

        /// <summary>
        /// The m_PAGEURL
        /// </summary>
        public const string m_PAGEURL = "WinterAverageFormulaPopup.aspx";
        /// <summary>
        /// The m_GRIDFORMULA
        /// </summary>
        public const string m_GRIDFORMULA = "grdFormula";       //// Formula grid control name
        /// <summary>
        /// The m_ADDACCESS
        /// </summary>
        public const string m_ADDACCESS = "AddAccess"; //// State variable Add access
        /// <summary>
        /// The m_UPDATEACCESS
        /// </summary>
        public const string m_UPDATEACCESS = "UpdAccess"; //// State variable Update Access
        /// <summary>
        /// The m_DELETEACCESS
        /// </summary>
        public const string m_DELETEACCESS = "DeleteAccess"; //// State variable Delete access

        /// <summary>
        /// The m_OWNER
        /// </summary>
        public const string m_OWNER = "Owner";
        /// <summary>
        /// The m_EVTNAME
        /// </summary>
        public const string m_EVTNAME = "EvtName";
        /// <summary>
        /// Gets the page URL.
        /// </summary>
        /// <value>The page URL.</value>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/" + m_PAGEURL;
            }
        }

        /// <summary>
        /// Removes the page's binary storage.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Clears the five state values that InitView saves, so a reopened popup does not reuse
            // the previous caller's owner, event or access IDs.
            this.ClearStateValue(m_OWNER);
            this.ClearStateValue(m_EVTNAME);
            this.ClearStateValue(m_ADDACCESS);
            this.ClearStateValue(m_UPDATEACCESS);
            this.ClearStateValue(m_DELETEACCESS);

            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Method to invoke the popup to display the Winter Average Setup.
        /// </summary>
        /// <param name="p_Owner">Owner of the component.</param>
        /// <param name="p_EvtName">Name of the event.</param>
        /// <param name="p_AddAccess">Add access</param>
        /// <param name="p_UpdAccess">Update access</param>
        /// <param name="p_DelAccess">Delete access</param>
        /// <param name="p_PopupTitle">Popup Title</param>
        /// <returns>Success or Failure Result as appropriate.</returns>
        public Result InitView(string p_Owner, string p_EvtName, string p_PopupTitle, int p_AddAccess, int p_UpdAccess, int p_DelAccess)
        {
            // State is saved before the window opens because InitialLoad builds the grid from the
            // owner, event name and access IDs.
            Result res = Result.Success;
            this.SaveStateValue(m_ADDACCESS, p_AddAccess);
            this.SaveStateValue(m_UPDATEACCESS, p_UpdAccess);
            this.SaveStateValue(m_DELETEACCESS, p_DelAccess);
            this.SaveStateValue(m_OWNER, p_Owner);
            this.SaveStateValue(m_EVTNAME, p_EvtName);
            res = base.OpenModalWindow(this.PageUrl, 600, 286, p_PopupTitle);
            return res;
        }

        /// <summary>
        /// Loads controls and data to controls.
        /// </summary>
        /// <returns>
        /// Success or Failure Result as appropriate.
        /// </returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            res += base.InitialLoad();
            if (res.IsSuccess)
            {
                res += this.LoadWASetupFormulaGrid();
            }
            return res;
        }

        #region POPUPButtons

        /// <summary>
        /// Method that triggers on Edit Popup
        /// </summary>
        /// <param name="p_FormulaKey">Key of the selected formula.</param>
        /// <returns>Success or Failure Result as appropriate.</returns>
        public Result OnClickEditFormula(string p_FormulaKey)
        {
            Result res = Result.Success;

            object objValue = null;
            // Owner and event name come from state rather than parameters. Missing values fall
            // back to the string default.
            this.GetSessionStateValue(m_OWNER, "str", out objValue);
            string sOwner = Converter.CastToString(objValue);

            this.GetSessionStateValue(m_EVTNAME, "str", out objValue);
            string sEvtName = Converter.CastToString(objValue);
            // Unlike OnClickNewFormula, this call passes the formula key as the last argument to
            // the CodeEvent applet.
            res = res + this.CallChildApplet(m_CODEEVENTApplet, new EventDelegate(this.OnCloseFormulaEditorWindow), sOwner, sEvtName, "component", NullDefault.StringDefault, p_FormulaKey);

            return res;
        }

        /// <summary>
        /// Method that triggers on New Popup for esiting code component.
        /// </summary>
        /// <returns>Success or Failure Result as appropriate.</returns>
        public Result OnClickNewFormula()
        {
            Result res = Result.Success;

            object objValue = null;
            this.GetSessionStateValue(m_OWNER, "str", out objValue);
            string sOwner = Converter.CastToString(objValue);

            this.GetSessionStateValue(m_EVTNAME, "str", out objValue);
            string sEvtName = Converter.CastToString(objValue);

            res = res + this.CallChildApplet(m_CODEEVENTApplet, new EventDelegate(this.OnCloseFormulaEditorWindow), sOwner, sEvtName, "component");

            return res;
        }

        #endregion

        #region GridEvents

        /// <summary>
        /// Navigation select by clicking on OK.
        /// </summary>
        /// <returns>
        /// Success or Failure Result as appropriate.
        /// </returns>
        public Result OnNavigationSelect()
        {
            Result res = Result.Success;
            // OK closes the popup only when a row is selected. The GridState itself is handed back
            // to the caller as the close parameter.
            GridState grdGCForumula = (GridState)this.GetControlValue(m_GRIDFORMULA);
            //// Used for Postback
            if ((null != grdGCForumula) && (null != grdGCForumula.SelectedKey))
            {

                res = res + this.CloseModalView(grdGCForumula);
            }
            return res;
        }

        /// <summary>
        /// Double click on a grid row to select the record.
        /// </summary>
        /// <returns>Success or Failure Result as appropriate.</returns>
        public Result OnDblClickFormulaGrid()
        {
            Result res = Result.Success;

            GridState grdGCForumula = (GridState)this.GetControlValue(m_GRIDFORMULA);

            if (null != grdGCForumula)
            {

                // Double-click closes with any non-null grid state, even without a selected key.
                // The caller ignores a state whose SelectedKey is null.
                res = res + this.CloseModalView(grdGCForumula);
            }
            return res;
        }

        /// <summary>
        /// Method to Delete the selected Formula
        /// </summary>
        /// <returns>Success or Failure Result as appropriate.</returns>
        public Result OnClickDeleteFormula()
        {
            Result res = Result.Success;

            GridState grdGCForumula = (GridState)this.GetControlValue(m_GRIDFORMULA);

            // Only the first deleted key is used, even if the grid reports several.
            int iHandlerKey = Converter.CastToInt(grdGCForumula.DeletedKeys[0]);

            IEventHandler oWAFormula = this.NewComponent(m_EVENTHANDLERMoniker, this.CurrentUser) as IEventHandler;

            if (null != oWAFormula)
            {
                oWAFormula.HandlerKey = iHandlerKey;
                res = res + oWAFormula.LoadByKey();

                if (res.IsSuccess)
                {
                    // The delete runs inside its own transaction. It commits only if both
                    // BeginTransaction and Delete succeed; any failure after a successful load
                    // rolls back.
                    res = res + oWAFormula.BeginTransaction();
                    if (res.IsSuccess)
                    {
                        res = res + oWAFormula.Delete();
                    }

                    if (res.IsSuccess)
                    {
                        oWAFormula.CommitTransaction();
                    }
                    else
                    {
                        oWAFormula.RollBackTransaction();
                    }
                }
                else
                {
                    res = res + new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Load Failed  of component in OnClickDeleteFormula().");
                }
            }
            else
            {
                res = res + new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL  component in CompList in OnClickDeleteFormula().");
            }

            return res;
        }
        #endregion

        /// <summary>
        /// Method that would be called on closing the Formaula editor.
        /// </summary>
        /// <param name="p_parms">list of parameterst</param>
        /// <returns>Success or Failure Result as appropriate.</returns>        
        public Result OnCloseFormulaEditorWindow(params object[] p_parms)
        {
            Result res = Result.Success;
            // Reloads the grid whatever the editor returns, so new or edited formulas show up.
            res = res + this.LoadWASetupFormulaGrid();
            return res;
        }

        #region Utility Methods

        /// <summary>
        /// Gets the session state value.
        /// </summary>
        /// <param name="p_SessionVarName">Name of the session var.</param>
        /// <param name="p_DataType">Type of the data.</param>
        /// <param name="p_objValue">The p_obj value.</param>
        private void GetSessionStateValue(string p_SessionVarName, string p_DataType, out object p_objValue)
        {
            // The type code picks the fallback used when no state value exists: "dt", "str" or
            // "int". Any other code yields null.
            object objValue = null;
            object objSessionValue = null;

            switch (p_DataType)
            {
                case "dt":
                    objValue = NullDefault.DateTimeDefault;
                    break;
                case "str":
                    objValue = NullDefault.StringDefault;
                    break;
                case "int":
                    objValue = NullDefault.IntDefault;
                    break;
            }

            objSessionValue = this.GetStateValue(p_SessionVarName);

            if (null != objSessionValue)
            {
                objValue = objSessionValue;
            }

            p_objValue = objValue;

        }
        /// <summary>
        /// Loads the WASetup formula grid.
        /// </summary>
        /// <returns>Success or Failure Result as appropriate.</returns>
        private Result LoadWASetupFormulaGrid()
        {
            Result res = Result.Success;
            DataTable dtFormula = new DataTable();


            object objValue = null;

            this.GetSessionStateValue(m_OWNER, "str", out objValue);
            string sOwner = Converter.CastToString(objValue);

            this.GetSessionStateValue(m_EVTNAME, "str", out objValue);
            string sEvtName = Converter.CastToString(objValue);

            // gcDispName holds the handler display name and gcIntName holds the handler key. The
            // parent applet reads both from the returned grid.
            dtFormula.Columns.Add("gcDispName");
            dtFormula.Columns.Add("gcIntName");

            IWelririxEvent hanEvent = this.NewComponent(m_HANSENEVENTMoniker, this.CurrentUser) as IWelririxEvent;
            if (null != hanEvent)
            {
                // The owner string is a moniker, split into its family and component names to
                // identify the event. For example, "Welririx.Billing.WASetup" is the value passed
                // from the create-scheme applet.
                hanEvent.ProductFamilyName = Moniker.GetFamilyName(sOwner);
                hanEvent.BusinessObjectName = Moniker.GetCompName(sOwner);
                hanEvent.Name = sEvtName;

                res = res + hanEvent.Load();
                if (res.IsSuccess)
                {
                    DataRow drRow;

                    foreach (IEventHandler CompHandler in hanEvent.AssociatedEvents)
                    {
                        drRow = dtFormula.NewRow();
                        drRow["gcIntName"] = CompHandler.HandlerKey;
                        drRow["gcDispName"] = CompHandler.HandlerDisplayName;
                        dtFormula.Rows.Add(drRow);
                    }

                    Grid grdGCFormula = (Grid)this.FindControl(m_GRIDFORMULA);

                    if (null != grdGCFormula)
                    {
                        // Access IDs fall back to the int default when absent from state. The
                        // create-scheme applet passes 0 for all three.
                        this.GetSessionStateValue(m_ADDACCESS, "int", out objValue);
                        int iAddAccess = Converter.CastToInt(objValue);

                        this.GetSessionStateValue(m_UPDATEACCESS, "int", out objValue);
                        int iUpdAccess = Converter.CastToInt(objValue);

                        this.GetSessionStateValue(m_DELETEACCESS, "int", out objValue);
                        int iDelAccess = Converter.CastToInt(objValue);

                        grdGCFormula.AddAccessID = iAddAccess;
                        grdGCFormula.EditAccessID = iUpdAccess;
                        grdGCFormula.DeleteAccessID = iDelAccess;
                        grdGCFormula.AddData(dtFormula, false);
                    }
                    else
                    {
                        // When the grid control is not found, the grid state is filled instead.
                        // This path casts without a null check, so a null state would throw here.
                        GridState gsFormula = (GridState)this.GetControlValue(m_GRIDFORMULA);
                        gsFormula.AddData(dtFormula, false);
                    }

                }
                else
                {
                    res = res + new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Load Fail of IWelririxEvent in LoadWASetupFormulaGrid().");
                }
            }

            return res;
        }

        #endregion

        /// <summary>
        /// Struct to hold Result codes for this applet.
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Operation failed
            /// </summary>
            public const long FAILEDOperation = 1;
            /// <summary>
            /// Failed to Load the Data
            /// </summary>
            public const long FAILEDLoad = 2;
            /// <summary>
            /// Control not found
            /// </summary>
            public const long NOTFOUNDControl = 3;

            /// <summary>
            /// Null component
            /// </summary>
            public static long NULLComponent;
        }

    }
}
