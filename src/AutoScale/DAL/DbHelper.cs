/*
 * Central MariaDB access for the BLL classes. Every call opens its own connection from the
 * AutoWeighingSystem connection string and binds each public property of a parameter object as
 * @Name. It then runs the statement and releases the connection. Query and QuerySet fill tables
 * through an adapter, Execute and Scalar run a single statement, and ExecuteEach repeats one
 * statement for each item of a list inside one transaction.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace AutoScale.DAL
{
    /// <summary>
    /// 所有 B_* 共用的数据库入口（MariaDB）。参数以匿名对象传入：new { WorkOrderNo = no } 对应 @WorkOrderNo。
    /// </summary>
    public static class DbHelper
    {
        public static string ConnectionString
        {
            // Read from configuration on every access. A missing entry makes the indexer return
            // null, so this throws NullReferenceException.
            get { return ConfigurationManager.ConnectionStrings["AutoWeighingSystem"].ConnectionString; }
        }

        public static DataTable Query(string sql, object param = null)
        {
            DataTable dt = new DataTable();
            // During Fill the adapter opens and closes the connection itself.
            using (MySqlDataAdapter da = new MySqlDataAdapter(Command(sql, param)))
            {
                da.Fill(dt);
                // The connection was created by Command, and disposing the adapter does not
                // dispose it, so it is disposed here.
                da.SelectCommand.Connection.Dispose();
            }
            return dt;
        }

        public static DataSet QuerySet(string sql, object param = null)
        {
            DataSet ds = new DataSet();
            using (MySqlDataAdapter da = new MySqlDataAdapter(Command(sql, param)))
            {
                // Each result set of a multi-statement query becomes its own table in the DataSet.
                da.Fill(ds);
                da.SelectCommand.Connection.Dispose();
            }
            return ds;
        }

        public static int Execute(string sql, object param = null)
        {
            using (MySqlCommand cmd = Command(sql, param))
            using (cmd.Connection)
            {
                cmd.Connection.Open();
                // Returns the affected row count; callers such as UpdateManHours treat > 0 as
                // success.
                return cmd.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, object param = null)
        {
            using (MySqlCommand cmd = Command(sql, param))
            using (cmd.Connection)
            {
                cmd.Connection.Open();
                // Returns the first column of the first row, or null when there are no rows.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// 同一条 SQL 依次以每个参数对象执行，全部在一个事务内（任一失败则都不生效）
        /// </summary>
        public static int ExecuteEach(string sql, IEnumerable<object> paramList)
        {
            // n sums the affected rows of all items. An empty list commits an empty transaction
            // and returns 0.
            int n = 0;
            using (MySqlConnection conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                using (MySqlTransaction tran = conn.BeginTransaction())
                {
                    foreach (object param in paramList)
                        using (MySqlCommand cmd = Command(sql, param, conn))
                        {
                            cmd.Transaction = tran;
                            n += cmd.ExecuteNonQuery();
                        }
                    // Reached only if every item succeeded. An exception skips Commit, and
                    // disposing the uncommitted transaction rolls it back.
                    tran.Commit();
                }
            }
            return n;
        }

        private static MySqlCommand Command(string sql, object param, MySqlConnection conn = null)
        {
            // With no conn, a new connection is created, and the caller must dispose it;
            // ExecuteEach passes its shared connection instead.
            MySqlCommand cmd = new MySqlCommand(sql, conn ?? new MySqlConnection(ConnectionString));
            if (param != null)
                foreach (var p in param.GetType().GetProperties())
                    cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(param, null));
            return cmd;
        }
    }
}
