namespace Welririx.Billing
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Search;

    /// <summary>
    /// This class defines for the selection of  WinterAverage Schemes
    /// </summary>
    public class WinterAverageSchemesPopupApplet : SearchApplet
    {
        #region Constants and Variables

        /// <summary>
        /// Product Family name
        /// </summary>
        private const string m_BILLINGProductFamily = "Billing";
        /// <summary>
        /// State variable for the WASetup Scheme Name
        /// </summary>
        private const string m_SVWASETUPSCHEMENAME = "WASetupSchemeName";

        /// <summary>
        /// PageURL for Lookup
        /// </summary>
        private const string m_WASETUPLOOKUPPage = "WinterAverageSchemesPopup.ascx";
        /// <summary>
        /// EditBox control for the WinterAverageSchemeName.
        /// </summary>
        private const string m_WASETUPNODENAMEEditBox = @"SearchEdit_ebWASetupScheme";
        #endregion

        /// <summary>
        /// Struct to hold result codes for this applet
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// object provided is Null for p_objwaschemename
            /// </summary>
            public const long NULLObject = 0;
        }

        /// <summary>
        /// Gets the page URL.
        /// </summary>
        /// <value>The page URL.</value>
        protected override string PageUrl
        {
            get
            {
                return this.PagePath + "/" + m_WASETUPLOOKUPPage;
            }
        }

        /// <summary>
        /// Method to Bring up searchable list of WinterAverageScheme Records. This is
        /// abstract and not permitted to be long running. Developer
        /// should open a modal window and immediately return success.
        /// </summary>
        /// <param name="p_sSchemeName">Name of Scheme.</param>
        /// <returns>Success or Failure Result as appropriate.</returns>
        public Result InitView(string p_sSchemeName)
        {
            Result res = Result.Success;
            // InitialLoad and PerformSearch both read this value back. A null name is stored as
            // given, and InitialLoad then reports an error.
            this.SaveStateValue(m_SVWASETUPSCHEMENAME, p_sSchemeName);
            res = res + base.InitView(true, true, this.PageUrl);
            return res;
        }

        /// <summary>
        /// Removes the page's binary storage.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            // The saved scheme name has its own key, so it is cleared here after the base state.
            this.ClearStateValue(m_SVWASETUPSCHEMENAME);
        }

        /// <summary>
        /// Loads controls and data to controls.
        /// </summary>
        /// <returns>Success or Failure Result as appropriate.</returns>
        protected override Result InitialLoad()
        {
            Result res = Result.Success;
            object objValue = this.GetStateValue(m_SVWASETUPSCHEMENAME);
            if (null != objValue)
            {
                string sWASetupScheme = Converter.CastToString(objValue);
                // An empty or whitespace-only name leaves the edit box unset but is not an error;
                // only a missing value is.
                if (sWASetupScheme.Trim().Length > 0)
                {
                    res = res + this.SetControlValue(m_WASETUPNODENAMEEditBox, sWASetupScheme);
                }
            }
            else
            {
                // A missing value gives an error result, so the check below skips
                // base.InitialLoad.
                res = res + new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "NULL objWASetupSchemeName in InitialLoad().");
            }

            // base.InitialLoad runs only when the name was present and setting the edit box
            // succeeded.
            if (res.IsSuccess)
            {
                res = res + base.InitialLoad();
            }
            return res;
        }

        /// <summary>
        /// This method performs the lookup.
        /// </summary>
        /// <param name="p_dbWhere">Where clause.</param>
        /// <param name="p_bSubstitute">Whether clause has been substituted.</param>
        /// <returns>
        /// Success or Failure Result as appropriate.
        /// </returns>
        protected override Result PerformSearch(DBOperativeCollection p_dbWhere, bool p_bSubstitute)
        {
            Result res = Result.Success;
            // While a name is stored, the caller's where clause is replaced by an empty one, even
            // when the name is blank. Only the conditions added below then apply.
            if (null != this.GetStateValue(m_SVWASETUPSCHEMENAME))
            {
                p_dbWhere = new DBOperativeCollection();  // need to blank out initial query
            }

            object objValue = this.GetStateValue(m_SVWASETUPSCHEMENAME);

            if (null != objValue)
            {
                string sWASetupScheme = Converter.CastToString(objValue);
                if (sWASetupScheme.Trim().Length > 0)
                {
                    p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "WASetup.NodeName", ComparisonOperator.EqualsTo, sWASetupScheme));
                }
            }

            // This BranchKey condition is added to every search, whether or not the clause was
            // replaced above.
            p_dbWhere.Add(new IDOperativeByCommonID(m_BILLINGProductFamily, "WASetup.BranchKey", ComparisonOperator.EqualsTo, 1));
            // Cleared before the base search, so only the first search after InitView filters by
            // name. Later searches keep the caller's where clause.
            this.ClearStateValue(m_SVWASETUPSCHEMENAME);
            res = res + base.PerformSearch(p_dbWhere, p_bSubstitute);
            return res;
        }

        #region User Interface Events
        /// <summary>
        /// On grid selection.
        /// </summary>
        /// <returns>
        /// Success or Failure Result as appropriate.
        /// </returns>
        public Result OnSelectWASetup()
        {
            Result res = Result.Success;
            res = res + base.SelectRecord();
            return res;
        }
        #endregion
    }
}
