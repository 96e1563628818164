/*
 * Wraps MySqlConnector so that each call opens its own connection, binds values by position as
 * @p0, @p1 and so on, runs one command and disposes the connection. The Transaction overloads open
 * one connection and pass the transaction to work. Work must use the Execute and Scalar overloads
 * that take the transaction, so that every statement runs on that connection.
 */
using System;
using System.Data;
using MySqlConnector;

namespace SELSARO.HBBB.Common.DataAccess
{
	/// <summary>
	/// 数据库访问：SQL 中的 @p0、@p1 ... 依次取 values 的值。
	/// </summary>
	public class SqlHelper
	{
		private SqlHelper()
		{
		}

		private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
		{
			MySqlCommand command = new MySqlCommand(sql, connection);
			for (int i = 0; i < values.Length; i++)
			{
				// In Execute(conn, "UPDATE t SET a=@p0 WHERE id=@p1", "x", 5), "x" binds to @p0
				// and 5 binds to @p1. A null value becomes DBNull.Value, so it is sent as SQL
				// NULL.
				command.Parameters.AddWithValue("@p" + i, values[i] == null ? DBNull.Value : values[i]);
			}
			return command;
		}

		public static void Fill(string connStr, DataTable table, string sql, params object[] values)
		{
			using (MySqlConnection connection = new MySqlConnection(connStr))
			{
				// The connection is not opened here; the data adapter opens and closes it itself
				// around Fill.
				new MySqlDataAdapter(Command(connection, sql, values)).Fill(table);
			}
		}

		public static int Execute(string connStr, string sql, params object[] values)
		{
			using (MySqlConnection connection = new MySqlConnection(connStr))
			{
				connection.Open();
				return Command(connection, sql, values).ExecuteNonQuery();
			}
		}

		public static object Scalar(string connStr, string sql, params object[] values)
		{
			using (MySqlConnection connection = new MySqlConnection(connStr))
			{
				connection.Open();
				return Command(connection, sql, values).ExecuteScalar();
			}
		}

		/// <summary>在一个事务中执行 work：全部成功才提交</summary>
		public static void Transaction(string connStr, Action<MySqlTransaction> work)
		{
			using (MySqlConnection connection = new MySqlConnection(connStr))
			{
				connection.Open();
				using (MySqlTransaction transaction = connection.BeginTransaction())
				{
					// If work throws, Commit is skipped, and disposing the uncommitted transaction
					// rolls it back.
					work(transaction);
					transaction.Commit();
				}
			}
		}

		/// <summary>在一个事务中执行 work：work 返回 true 时提交，否则回滚；返回 work 的结果</summary>
		public static bool Transaction(string connStr, Func<MySqlTransaction, bool> work)
		{
			using (MySqlConnection connection = new MySqlConnection(connStr))
			{
				connection.Open();
				using (MySqlTransaction transaction = connection.BeginTransaction())
				{
					if (!work(transaction))
					{
						transaction.Rollback();
						return false;
					}
					transaction.Commit();
					return true;
				}
			}
		}

		public static int Execute(MySqlTransaction transaction, string sql, params object[] values)
		{
			MySqlCommand command = Command(transaction.Connection, sql, values);
			// The command must be bound to the transaction, because its connection has a
			// transaction open. This overload only works while work is running, before the
			// connection is disposed.
			command.Transaction = transaction;
			return command.ExecuteNonQuery();
		}

		public static object Scalar(MySqlTransaction transaction, string sql, params object[] values)
		{
			MySqlCommand command = Command(transaction.Connection, sql, values);
			command.Transaction = transaction;
			// Returns the first column of the first row, or null when the query returns no rows.
			return command.ExecuteScalar();
		}
	}
}
