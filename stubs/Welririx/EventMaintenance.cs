// Stand-in for the Welririx application framework's formula editor: a modal window where the user types
// a formula's display name and text; saving adds or updates it for the owner and event it was given,
// through EventHandler, and closes back to the caller.
namespace Welririx.EventMaintenance
{
    using Welririx.Core;
    using Welririx.UI.Web;

    public class CodeEventApplet : ChildVisualApplet
    {
        private const string m_FORMULA = "Formula";

        protected override string PageUrl
        {
            get { return PagePath + "/CodeEvent.aspx"; }
        }

        private Welririx.Core.EventHandler Formula
        {
            get { return (Welririx.Core.EventHandler)CompList.GetByID(m_FORMULA); }
        }

        protected override Result SetDefaultValues()
        {
            Result l_result = base.SetDefaultValues();
            CompList.Add(new Welririx.Core.EventHandler(), m_FORMULA);
            return l_result;
        }

        /// <summary>Opens the editor for a new formula of the owner's event.</summary>
        public Result InitView(string p_sOwner, string p_sEventName, string p_sKind)
        {
            return InitView(p_sOwner, p_sEventName, p_sKind, NullDefault.StringDefault, NullDefault.StringDefault);
        }

        /// <summary>Opens the editor for the formula of that key (a new one when there is no key).</summary>
        public Result InitView(string p_sOwner, string p_sEventName, string p_sKind, string p_sText, string p_sKey)
        {
            Result l_result = Result.Success;
            Formula.ProductFamilyName = Moniker.GetFamilyName(p_sOwner);
            Formula.BusinessObjectName = Moniker.GetCompName(p_sOwner);
            Formula.EventName = p_sEventName;
            Formula.HandlerKey = Converter.CastToInt(p_sKey);
            if (Formula.HandlerKey > 0)
            {
                l_result += Formula.LoadByKey();
            }
            if (p_sText.Length > 0)
            {
                Formula.HandlerText = p_sText;
            }
            if (l_result.IsSuccess)
            {
                l_result += OpenModalWindow(PageUrl, 600, 400, p_sEventName);
            }
            return l_result;
        }

        public override Result DefaultSaveRule()
        {
            Result l_result = Formula.HandlerKey > 0 ? Formula.Update() : Formula.Add();
            if (l_result.IsSuccess)
            {
                l_result += CloseModalView(true, Formula.HandlerKey);
            }
            return l_result;
        }
    }
}
