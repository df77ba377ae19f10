// Stand-in for the Welririx application framework (the host that loads the applets; it cannot be had):
// results, defaults, conversion, monikers, the signed-in user, local strings and the component factory.
namespace Welririx.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>Severity of a result message; an Error makes the result fail.</summary>
    public enum ResultSeverity { Information, Warning, Error }

    /// <summary>The outcome of an operation: the messages it gathered, readable by the host.</summary>
    public class Result
    {
        private readonly List<string> m_Messages = new List<string>();
        private bool m_bFailed;

        public Result() { }

        public Result(object p_objSource, long p_lCode, ResultSeverity p_Severity, string p_sMessage)
        {
            m_bFailed = p_Severity == ResultSeverity.Error;
            string l_sSource = p_objSource == null ? "" : p_objSource.GetType().Name;
            m_Messages.Add(string.Format("{0} in {1} ({2}): {3}", p_Severity, l_sSource, p_lCode, p_sMessage));
        }

        public static Result Success
        {
            get { return new Result(); }
        }

        public bool IsSuccess
        {
            get { return !m_bFailed; }
        }

        public IList<string> Messages
        {
            get { return m_Messages.AsReadOnly(); }
        }

        public static Result operator +(Result p_Left, Result p_Right)
        {
            Result l_result = new Result();
            foreach (Result l_part in new[] { p_Left, p_Right })
            {
                if (l_part != null)
                {
                    l_result.m_Messages.AddRange(l_part.m_Messages);
                    l_result.m_bFailed |= l_part.m_bFailed;
                }
            }
            return l_result;
        }
    }

    /// <summary>The values that stand for "no value".</summary>
    public static class NullDefault
    {
        public const string StringDefault = "";
        public const int IntDefault = 0;
        public const bool BoolDefault = false;
        public const double DoubleDefault = 0.0;
        public static readonly DateTime DateTimeDefault = DateTime.MinValue;
    }

    /// <summary>Lenient conversions: what is not a value becomes the default.</summary>
    public static class Converter
    {
        public static string CastToString(object p_objValue)
        {
            if (p_objValue == null || p_objValue is DBNull)
            {
                return NullDefault.StringDefault;
            }
            return Convert.ToString(p_objValue, CultureInfo.InvariantCulture);
        }

        public static int CastToInt(object p_objValue)
        {
            int l_iValue;
            if (int.TryParse(CastToString(p_objValue).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l_iValue))
            {
                return l_iValue;
            }
            return NullDefault.IntDefault;
        }
    }

    /// <summary>A component moniker is "Welririx.&lt;Family&gt;.&lt;Component&gt;".</summary>
    public static class Moniker
    {
        public static string GetFamilyName(string p_sMoniker)
        {
            string[] l_parts = p_sMoniker.Split('.');
            return l_parts.Length > 2 ? l_parts[l_parts.Length - 2] : NullDefault.StringDefault;
        }

        public static string GetCompName(string p_sMoniker)
        {
            return p_sMoniker.Substring(p_sMoniker.LastIndexOf('.') + 1);
        }
    }

    /// <summary>What the framework knows of a signed-in user: the access ids granted.</summary>
    public class UserInfo
    {
        public UserInfo(IEnumerable<int> p_AccessIds)
        {
            AccessIds = new List<int>(p_AccessIds).AsReadOnly();
        }

        public IList<int> AccessIds { get; private set; }
    }

    /// <summary>The signed-in user.</summary>
    public class User
    {
        public User(params int[] p_AccessIds)
        {
            UserInfo = new UserInfo(p_AccessIds);
        }

        public UserInfo UserInfo { get; private set; }

        public bool HasAccess(int p_iAccessId)
        {
            return UserInfo.AccessIds.Contains(p_iAccessId);
        }
    }
}

namespace Welririx.Core.ServerApplication
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Resources;

    /// <summary>Local strings: the string resources (.resx) of the caller's own assembly.</summary>
    public class Strings
    {
        private static readonly Dictionary<Assembly, List<ResourceManager>> s_Managers = new Dictionary<Assembly, List<ResourceManager>>();

        protected Strings() { }

        /// <summary>The text of <paramref name="p_sId"/>, its {0}.. filled from the arguments; the id itself when unknown.</summary>
        public static string LoadLocalString(string p_sId, object p_objSource, params object[] p_Args)
        {
            string l_sText = Find(p_sId, p_objSource) ?? p_sId;
            return p_Args != null && p_Args.Length > 0 ? string.Format(l_sText, p_Args) : l_sText;
        }

        /// <summary>Loads the text of <paramref name="p_sId"/>; fails when there is none.</summary>
        public static Result LoadLocalString(ref string p_sText, object p_objSource, string p_sId)
        {
            string l_sText = Find(p_sId, p_objSource);
            if (l_sText == null)
            {
                return new Result(p_objSource, 1, ResultSeverity.Error, "No local string with id " + p_sId + ".");
            }
            p_sText = l_sText;
            return Result.Success;
        }

        private static string Find(string p_sId, object p_objSource)
        {
            Assembly l_assembly = p_objSource.GetType().Assembly;
            List<ResourceManager> l_managers;
            lock (s_Managers)
            {
                if (!s_Managers.TryGetValue(l_assembly, out l_managers))
                {
                    l_managers = l_assembly.GetManifestResourceNames().Where(n => n.EndsWith(".resources"))
                        .Select(n => new ResourceManager(n.Substring(0, n.Length - ".resources".Length), l_assembly)).ToList();
                    s_Managers[l_assembly] = l_managers;
                }
            }
            return l_managers.Select(m => m.GetString(p_sId)).FirstOrDefault(s => s != null);
        }
    }

    /// <summary>Gives the applets' "ServerApplication.Strings" its meaning.</summary>
    public class ServerApplication
    {
        public class Strings : global::Welririx.Core.ServerApplication.Strings
        {
        }
    }
}

namespace Welririx.Core.Business
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    /// <summary>Creates a component or applet from its moniker, the full name of its type.</summary>
    public static class ComponentFactory
    {
        public static object NewComponent(string p_sMoniker, object p_objUser)
        {
            Type l_type = FindType(p_sMoniker);
            return l_type == null ? null : Activator.CreateInstance(l_type);
        }

        internal static Type FindType(string p_sName)
        {
            Type l_type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(p_sName)).FirstOrDefault(t => t != null);
            if (l_type == null)
            {
                // the host loads the plug-in assemblies that sit beside it
                foreach (string l_sFile in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Welririx*.dll"))
                {
                    l_type = Assembly.Load(Path.GetFileNameWithoutExtension(l_sFile)).GetType(p_sName);
                    if (l_type != null)
                    {
                        break;
                    }
                }
            }
            return l_type;
        }
    }

    /// <summary>The components an applet works with, by the names it gives them.</summary>
    public class CompList
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

        public void Add(object p_objComponent, string p_sId)
        {
            m_Components[p_sId] = p_objComponent;
        }

        public object GetByID(string p_sId)
        {
            object l_objComponent;
            m_Components.TryGetValue(p_sId, out l_objComponent);
            return l_objComponent;
        }
    }
}

namespace Welririx.Core.Data
{
    using System;
    using System.Collections.Generic;
    using Npgsql;

    /// <summary>
    /// The one connection setting of every part: the environment variable WELRIRIX_DB,
    /// else PostgreSQL on this machine.
    /// </summary>
    public static class DataAccess
    {
        public const string SETTING = "WELRIRIX_DB";
        public const string DEFAULT = "Host=localhost;Database=welririx;Username=postgres;Password=postgres";

        public static string ConnectionString
        {
            get { return Environment.GetEnvironmentVariable(SETTING) ?? DEFAULT; }
        }

        public static NpgsqlConnection Open()
        {
            NpgsqlConnection l_connection = new NpgsqlConnection(ConnectionString);
            l_connection.Open();
            return l_connection;
        }
    }

    public enum ComparisonOperator { EqualsTo }

    /// <summary>
    /// A where item on a common id, "Table.Column". One database serves every product family, and
    /// EqualsTo is the one operator, so the item keeps only the common id and the value.
    /// </summary>
    public class IDOperativeByCommonID
    {
        public IDOperativeByCommonID(string p_sFamily, string p_sCommonId, ComparisonOperator p_Operator, object p_objValue)
        {
            CommonId = p_sCommonId;
            Value = p_objValue;
        }

        public string CommonId { get; private set; }
        public object Value { get; private set; }
    }

    /// <summary>The where items of a search, all to hold.</summary>
    public class DBOperativeCollection : List<IDOperativeByCommonID>
    {
    }
}

namespace Welririx.Core.Data.Paging
{
    /// <summary>A page of query results.</summary>
    public class DataSetPager : System.Data.DataSet
    {
    }
}

namespace Welririx.Core.Data.Orm
{
    /// <summary>Only makes the namespace the applets import exist.</summary>
    internal static class NamespaceHolder
    {
    }
}

namespace Welririx.Core.Data.BlockSupport
{
    /// <summary>Only makes the namespace the applets import exist.</summary>
    internal static class NamespaceHolder
    {
    }
}
