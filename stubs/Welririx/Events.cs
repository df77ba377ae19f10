// Stand-in for the Welririx application framework's code events: the formulas (handlers) of an event
// of a business object, kept in the framework's own table "CodeEventHandler" (schema in Welririx.sql).
namespace Welririx.Core.Business
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>A handler (formula) of a code event.</summary>
    public interface IEventHandler
    {
        int HandlerKey { get; set; }
        string HandlerDisplayName { get; set; }
        Result Clear();
        Result LoadByKey();
        Result Delete();
        Result BeginTransaction();
        Result CommitTransaction();
        Result RollBackTransaction();
    }

    /// <summary>A code event of a business object, with the handlers associated with it.</summary>
    public interface IWelririxEvent
    {
        string ProductFamilyName { get; set; }
        string BusinessObjectName { get; set; }
        string Name { get; set; }
        IList<IEventHandler> AssociatedEvents { get; }
        Result Load();
    }

    public class AppletUtilities
    {
        /// <summary>Finds the event's formula of that display name: its key and name, or 0 and "" when there is none.</summary>
        public Result ValidateFormula(object p_objUser, string p_sOwner, string p_sEventName, string p_sDisplayName,
            out int p_iFormulaKey, out string p_sFormulaName)
        {
            p_iFormulaKey = NullDefault.IntDefault;
            p_sFormulaName = NullDefault.StringDefault;
            WelririxEvent l_event = new WelririxEvent();
            l_event.ProductFamilyName = Moniker.GetFamilyName(p_sOwner);
            l_event.BusinessObjectName = Moniker.GetCompName(p_sOwner);
            l_event.Name = p_sEventName;
            Result l_result = l_event.Load();
            IEventHandler l_handler = l_event.AssociatedEvents.FirstOrDefault(
                h => string.Equals(h.HandlerDisplayName.Trim(), p_sDisplayName.Trim(), StringComparison.OrdinalIgnoreCase));
            if (l_handler != null)
            {
                p_iFormulaKey = l_handler.HandlerKey;
                p_sFormulaName = l_handler.HandlerDisplayName;
            }
            return l_result;
        }
    }
}

namespace Welririx.Core
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Npgsql;
    using Welririx.Core.Business;
    using Welririx.Core.Data;

    /// <summary>A formula: one row of "CodeEventHandler" (moniker Welririx.Core.EventHandler).</summary>
    public class EventHandler : IEventHandler
    {
        private NpgsqlConnection m_Connection;
        private NpgsqlTransaction m_Transaction;

        public EventHandler()
        {
            Clear();
            ProductFamilyName = BusinessObjectName = EventName = NullDefault.StringDefault;
        }

        public int HandlerKey { get; set; }
        public string HandlerDisplayName { get; set; }
        public string HandlerText { get; set; }
        public string ProductFamilyName { get; set; }
        public string BusinessObjectName { get; set; }
        public string EventName { get; set; }

        public Result Clear()
        {
            HandlerKey = NullDefault.IntDefault;
            HandlerDisplayName = HandlerText = NullDefault.StringDefault;
            return Result.Success;
        }

        public Result LoadByKey()
        {
            return Execute("SELECT * FROM \"CodeEventHandler\" WHERE \"HandlerKey\" = @HandlerKey", p_Command =>
            {
                using (NpgsqlDataReader l_reader = p_Command.ExecuteReader())
                {
                    if (!l_reader.Read())
                    {
                        return new Result(this, 1, ResultSeverity.Error, "No formula with key " + HandlerKey + ".");
                    }
                    Fill(l_reader);
                }
                return Result.Success;
            });
        }

        public Result Add()
        {
            return Execute("INSERT INTO \"CodeEventHandler\" (\"ProductFamilyName\", \"BusinessObjectName\", \"EventName\", \"HandlerDisplayName\", \"HandlerText\") " +
                "VALUES (@ProductFamilyName, @BusinessObjectName, @EventName, @HandlerDisplayName, @HandlerText) RETURNING \"HandlerKey\"", p_Command =>
            {
                HandlerKey = (int)p_Command.ExecuteScalar();
                return Result.Success;
            });
        }

        public Result Update()
        {
            return Execute("UPDATE \"CodeEventHandler\" SET \"HandlerDisplayName\" = @HandlerDisplayName, \"HandlerText\" = @HandlerText " +
                "WHERE \"HandlerKey\" = @HandlerKey", ExecuteNonQuery);
        }

        public Result Delete()
        {
            return Execute("DELETE FROM \"CodeEventHandler\" WHERE \"HandlerKey\" = @HandlerKey", ExecuteNonQuery);
        }

        public Result BeginTransaction()
        {
            m_Connection = DataAccess.Open();
            m_Transaction = m_Connection.BeginTransaction();
            return Result.Success;
        }

        public Result CommitTransaction()
        {
            m_Transaction.Commit();
            return EndTransaction();
        }

        public Result RollBackTransaction()
        {
            m_Transaction.Rollback();
            return EndTransaction();
        }

        internal void Fill(IDataRecord p_Record)
        {
            HandlerKey = (int)p_Record["HandlerKey"];
            HandlerDisplayName = (string)p_Record["HandlerDisplayName"];
            HandlerText = (string)p_Record["HandlerText"];
            ProductFamilyName = (string)p_Record["ProductFamilyName"];
            BusinessObjectName = (string)p_Record["BusinessObjectName"];
            EventName = (string)p_Record["EventName"];
        }

        private static Result ExecuteNonQuery(NpgsqlCommand p_Command)
        {
            p_Command.ExecuteNonQuery();
            return Result.Success;
        }

        private Result EndTransaction()
        {
            m_Connection.Dispose();
            m_Connection = null;
            m_Transaction = null;
            return Result.Success;
        }

        /// <summary>Runs a statement with this handler's values as parameters, in the open transaction if there is one.</summary>
        private Result Execute(string p_sSql, Func<NpgsqlCommand, Result> p_Body)
        {
            NpgsqlConnection l_connection = null;
            try
            {
                l_connection = m_Connection ?? DataAccess.Open();
                using (NpgsqlCommand l_command = new NpgsqlCommand(p_sSql, l_connection, m_Transaction))
                {
                    l_command.Parameters.AddWithValue("HandlerKey", HandlerKey);
                    l_command.Parameters.AddWithValue("HandlerDisplayName", HandlerDisplayName);
                    l_command.Parameters.AddWithValue("HandlerText", HandlerText);
                    l_command.Parameters.AddWithValue("ProductFamilyName", ProductFamilyName);
                    l_command.Parameters.AddWithValue("BusinessObjectName", BusinessObjectName);
                    l_command.Parameters.AddWithValue("EventName", EventName);
                    return p_Body(l_command);
                }
            }
            catch (Exception l_exception)
            {
                return new Result(this, 2, ResultSeverity.Error, l_exception.Message);
            }
            finally
            {
                if (m_Connection == null && l_connection != null)
                {
                    l_connection.Dispose();
                }
            }
        }
    }

    /// <summary>A code event and its handlers (moniker Welririx.Core.WelririxEvent).</summary>
    public class WelririxEvent : IWelririxEvent
    {
        public WelririxEvent()
        {
            AssociatedEvents = new List<IEventHandler>();
        }

        public string ProductFamilyName { get; set; }
        public string BusinessObjectName { get; set; }
        public string Name { get; set; }
        public IList<IEventHandler> AssociatedEvents { get; private set; }

        public Result Load()
        {
            AssociatedEvents.Clear();
            try
            {
                using (NpgsqlConnection l_connection = DataAccess.Open())
                using (NpgsqlCommand l_command = new NpgsqlCommand("SELECT * FROM \"CodeEventHandler\" WHERE \"ProductFamilyName\" = @f " +
                    "AND \"BusinessObjectName\" = @o AND \"EventName\" = @e ORDER BY \"HandlerDisplayName\"", l_connection))
                {
                    l_command.Parameters.AddWithValue("f", ProductFamilyName ?? NullDefault.StringDefault);
                    l_command.Parameters.AddWithValue("o", BusinessObjectName ?? NullDefault.StringDefault);
                    l_command.Parameters.AddWithValue("e", Name ?? NullDefault.StringDefault);
                    using (NpgsqlDataReader l_reader = l_command.ExecuteReader())
                    {
                        while (l_reader.Read())
                        {
                            EventHandler l_handler = new EventHandler();
                            l_handler.Fill(l_reader);
                            AssociatedEvents.Add(l_handler);
                        }
                    }
                }
                return Result.Success;
            }
            catch (Exception l_exception)
            {
                return new Result(this, 2, ResultSeverity.Error, l_exception.Message);
            }
        }
    }
}
