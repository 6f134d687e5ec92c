using System.Data.Common;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Provider.DB2.Informix
{
    /// <summary>
    /// Pieces of the informix.* catalog queries that the table, index and key providers share:
    /// the type name of a syscolumns coltype, and the columns of an index (part1 .. part16 hold
    /// the column numbers, negative for a descending column).
    /// </summary>
    internal static class IfxCatalogQuery
    {
        /// <summary>The type name of column c: coltype above 255 only marks NOT NULL.</summary>
        internal const string TypeName =
            "DECODE(MOD(c.coltype, 256), 0,'CHAR', 1,'SMALLINT', 2,'INTEGER', 3,'FLOAT', 4,'SMALLFLOAT', " +
            "5,'DECIMAL', 6,'SERIAL', 7,'DATE', 8,'MONEY', 10,'DATETIME', 11,'BYTE', 12,'TEXT', 13,'VARCHAR', " +
            "14,'INTERVAL', 15,'NCHAR', 16,'NVARCHAR', 17,'INT8', 18,'SERIAL8', 40,'LVARCHAR', 41,'BLOB', " +
            "43,'LVARCHAR', 45,'BOOLEAN', 52,'BIGINT', 53,'BIGSERIAL', 'UNKNOWN')";

        /// <summary>
        /// The condition that joins syscolumns c to the key columns of sysindexes i, and the
        /// position (COLSEQ, from 1) and order (A or D) of each column in the index.
        /// </summary>
        internal static string IndexColumnJoin()
        {
            string parts = "";
            for (int part = 1; part <= 16; part++)
                parts += (part > 1 ? ", " : "") + "abs(i.part" + part + ")";
            return " c.tabid = i.tabid and c.colno in (" + parts + ") ";
        }

        internal static string IndexColumnSequence()
        {
            string seq = "CASE";
            for (int part = 1; part <= 16; part++)
                seq += " WHEN abs(i.part" + part + ") = c.colno THEN " + part;
            return seq + " END";
        }

        internal static string IndexColumnOrder()
        {
            string order = "CASE";
            for (int part = 1; part <= 16; part++)
                order += " WHEN i.part" + part + " = -c.colno THEN 'D'";
            return order + " ELSE 'A' END";
        }

        /// <summary>Adds the values of the command's ? markers, in order.</summary>
        internal static VSCommand WithValues(VSCommand command, params string[] values)
        {
            foreach (string value in values)
            {
                DbParameter parameter = command.DbCommandInst.CreateParameter();
                parameter.Value = value;
                command.DbCommandInst.Parameters.Add(parameter);
            }
            return command;
        }
    }
}
