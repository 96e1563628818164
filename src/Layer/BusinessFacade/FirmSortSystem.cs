/*
 * Reads and edits firm classification trees stored as flat HB_FirmSort rows, where FatherID links
 * a node to its parent and RootID names its tree. All read methods go through Query or GetAllNode
 * and return FirmSortData, and the static builders wrap that data for tree views. Filtering and
 * ancestor walks run in memory over DataTable.Select, while Insert and Update write rows one by
 * one and then AcceptChanges the caller's data. Update uses the Stamp column as an optimistic
 * lock, and Insert writes a new Ticks stamp that later updates must send back.
 */
using System;
using System.Collections;
using System.Data;
using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.DataAccess;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.SystemFramework.UserException;

namespace SELSARO.HBBB.BusinessFacade
{
	/// <summary>
	/// 单位分类树（表 HB_FirmSort）：根节点（R）下有分类（S）和单位（E），一个单位在一棵树中只出现一次。
	/// </summary>
	public class FirmSortSystem
	{
		/// <summary>
		/// Exception code raised by Update when the stamp sent with a row no longer matches the
		/// stamp in the database.
		/// </summary>
		private const long ERROR_STAMP = 1401;
		private const string SELECT_SQL = "select NodeID, NodeCode, NodeName, FatherID, RootID, NodeProperty, Stamp from HB_FirmSort ";
		/// <summary>
		/// Every query sorts by tree first, so all nodes of one tree come back together, then by
		/// NodeProperty descending, then by code and ID.
		/// </summary>
		private const string ORDER_SQL = " order by RootID, NodeProperty desc, NodeCode, NodeID";

		private string strConn;

		public FirmSortSystem(string accConnStr)
		{
			strConn = accConnStr;
		}

		private FirmSortData Query(string where, params object[] values)
		{
			FirmSortData data = new FirmSortData();
			SqlHelper.Fill(strConn, data.Tables["FirmSort"], SELECT_SQL + where + ORDER_SQL, values);
			return data;
		}

		/// <summary>全部根节点</summary>
		public FirmSortData GetAllRoot()
		{
			return Query("where NodeProperty = 'R'");
		}

		/// <summary>全部树的全部节点</summary>
		public FirmSortData GetAllNode()
		{
			return Query("");
		}

		/// <summary>一棵树的全部节点</summary>
		public FirmSortData GetNodeInOneRoot(int rootID)
		{
			return Query("where RootID = @p0", rootID);
		}

		/// <summary>全部节点，另加一棵“其他单位”树（节点号为负），含不在任何树中的单位</summary>
		public FirmSortData GetAllNodeIncludeOtherFirmList()
		{
			FirmSortData data = GetAllNode();
			DataTable table = data.Tables["FirmSort"];
			DataTable others = new DataTable();
			// Picks unsealed firms that appear as an entity node in no tree at all, so a firm
			// placed in any tree is left out.
			SqlHelper.Fill(strConn, others, "select FirmCode, FirmName from HB_Firm f where IsSealed = '0' and not exists (select 1 from HB_FirmSort s where s.NodeProperty = 'E' and s.NodeCode = f.FirmCode) order by FirmCode");
			if (others.Rows.Count > 0)
			{
				// The synthetic root and its firms use negative IDs so they cannot clash with
				// database IDs. The values are positional in the table's column order, and the
				// Stamp of 0 marks these rows as not stored.
				table.Rows.Add(-1, "", "其他单位", DBNull.Value, -1, "R", 0L);
				for (int i = 0; i < others.Rows.Count; i++)
				{
					// The first firm gets ID -2, the second -3, and so on, each with FatherID and
					// RootID -1; for example, three firms get -2, -3 and -4.
					table.Rows.Add(-2 - i, others.Rows[i]["FirmCode"], others.Rows[i]["FirmName"], -1, -1, "E", 0L);
				}
			}
			return data;
		}

		/// <summary>节点和它的上级节点，levelCount 为向上的层数（0 为直到根节点）</summary>
		public FirmSortData GetFatherNode(int nodeID, int levelCount)
		{
			// Loads every node and walks up the tree in memory, copying each visited row into a
			// fresh FirmSortData.
			FirmSortData all = GetAllNode();
			FirmSortData data = new FirmSortData();
			DataTable table = all.Tables["FirmSort"];
			DataRow[] rows = table.Select("NodeID = " + nodeID);
			// The node itself is level 0. With levelCount 1 the loop copies the node and its
			// father, then stops at level 2; with 0 or less it climbs until a row has no father.
			for (int level = 0; rows.Length > 0 && (levelCount <= 0 || level <= levelCount); level++)
			{
				data.Tables["FirmSort"].ImportRow(rows[0]);
				// A null FatherID ends the walk at the root, and a FatherID with no matching row
				// also ends it, because Select returns an empty array.
				rows = rows[0]["FatherID"] == DBNull.Value ? new DataRow[0] : table.Select("NodeID = " + rows[0]["FatherID"]);
			}
			return data;
		}

		/// <summary>只留下编码在 list 第一张表的 keyColumn 列中的单位节点及其上级节点</summary>
		public FirmSortData GetNodeInList(FirmSortData data, DataSet list, string keyColumn)
		{
			// Codes are keyed by their string form, so the list column and NodeCode must compare
			// equal as strings.
			Hashtable codes = new Hashtable();
			foreach (DataRow row in list.Tables[0].Rows)
			{
				codes[HBBBString.ToString(row[keyColumn])] = true;
			}
			DataTable table = data.Tables["FirmSort"];
			Hashtable keep = new Hashtable();
			foreach (DataRow row in table.Select("NodeProperty = 'E'"))
			{
				DataRow node = row;
				if (!codes.ContainsKey(HBBBString.ToString(row["NodeCode"])))
				{
					continue;
				}
				// The climb stops at the first node already kept, since that node's ancestors were
				// kept when it was added. This way, shared branches are walked only once.
				while (node != null && !keep.ContainsKey(node["NodeID"]))
				{
					keep[node["NodeID"]] = true;
					DataRow[] father = node["FatherID"] == DBNull.Value ? new DataRow[0] : table.Select("NodeID = " + node["FatherID"]);
					node = father.Length > 0 ? father[0] : null;
				}
			}
			FirmSortData result = new FirmSortData();
			// Kept rows are copied in the order of the source table, not in the order they were
			// found.
			foreach (DataRow row in table.Rows)
			{
				if (keep.ContainsKey(row["NodeID"]))
				{
					result.Tables["FirmSort"].ImportRow(row);
				}
			}
			return result;
		}

		/// <summary>选择用的树</summary>
		public static TreeViewBuilder GetFirmSortTreeViewBuilder(FirmSortData data)
		{
			return new FirmSortTreeViewBuilder(data, false);
		}

		/// <summary>维护用的树：NodeData 带时间戳</summary>
		public static TreeViewBuilder GetFirmSortEditTreeViewBuilder(FirmSortData data)
		{
			return new FirmSortTreeViewBuilder(data, true);
		}

		/// <summary>同一棵树中是否已有这个单位（mode 为 Update 时不算节点自身）</summary>
		public bool IsEntityRepeated(int nodeID, int rootID, string code, string mode)
		{
			// Count binds nodeID, rootID and the value as @p0, @p1 and @p2. This check is the only
			// caller that uses @p1, which limits the duplicate search to one tree.
			return Count("NodeProperty = 'E' and RootID = @p1 and NodeCode = @p2", nodeID, rootID, code, mode) > 0;
		}

		/// <summary>根节点和分类中是否已有这个编码（空编码不算）</summary>
		public bool IsCodeRepeated(int nodeID, string code, string mode)
		{
			// A blank code returns false at once without querying, so many classifications may
			// have no code.
			return code != "" && Count("NodeProperty <> 'E' and NodeCode = @p2", nodeID, 0, code, mode) > 0;
		}

		/// <summary>根节点和分类中是否已有这个名称</summary>
		public bool IsNameRepeated(int nodeID, string name, string mode)
		{
			return Count("NodeProperty <> 'E' and NodeName = @p2", nodeID, 0, name, mode) > 0;
		}

		private int Count(string where, int nodeID, int rootID, string value, string mode)
		{
			// With mode "Update", the node's own row is excluded through @p0; for any other mode,
			// @p0 is bound but unused.
			return Convert.ToInt32(SqlHelper.Scalar(strConn, "select count(*) from HB_FirmSort where " + where + (mode == "Update" ? " and NodeID <> @p0" : ""), nodeID, rootID, value));
		}

		/// <summary>新增 data 中的节点，写回 NodeID 和 Stamp；根节点的 RootID 为它自己</summary>
		public void Insert(FirmSortData data)
		{
			foreach (DataRow row in data.Tables["FirmSort"].Rows)
			{
				// Each row gets its own DateTime.Now.Ticks stamp, and that value is written back
				// into the row so a later Update can match it.
				long stamp = DateTime.Now.Ticks;
				object id = SqlHelper.Scalar(strConn,
					"insert into HB_FirmSort (NodeCode, NodeName, FatherID, RootID, NodeProperty, Stamp) values (@p0, @p1, @p2, @p3, @p4, @p5); select last_insert_id();",
					row["NodeCode"], row["NodeName"], row["FatherID"], row["RootID"], row["NodeProperty"], stamp);
				row["NodeID"] = Convert.ToInt32(id);
				row["Stamp"] = stamp;
				if (HBBBString.ToString(row["NodeProperty"]) == "R")
				{
					// A root's ID is known only after the insert, so a second statement sets
					// RootID to NodeID, and the row is updated to match.
					SqlHelper.Execute(strConn, "update HB_FirmSort set RootID = NodeID where NodeID = @p0", row["NodeID"]);
					row["RootID"] = row["NodeID"];
				}
			}
			data.AcceptChanges();
		}

		/// <summary>保存 data 中修改过的节点（时间戳须与库中相同），写回新的 Stamp</summary>
		public void Update(FirmSortData data)
		{
			foreach (DataRow row in data.Tables["FirmSort"].Rows)
			{
				// Only rows in the Modified state are written; added, deleted and unchanged rows
				// are skipped.
				if (row.RowState != DataRowState.Modified)
				{
					continue;
				}
				long stamp = DateTime.Now.Ticks;
				int changed = SqlHelper.Execute(strConn,
					"update HB_FirmSort set NodeCode = @p1, NodeName = @p2, FatherID = @p3, RootID = @p4, Stamp = @p5 where NodeID = @p0 and Stamp = @p6",
					row["NodeID"], row["NodeCode"], row["NodeName"], row["FatherID"], row["RootID"], stamp, row["Stamp"]);
				// No row matches when the node is gone or its stamp was changed by another save.
				// The exception stops the loop, so later rows are neither written nor accepted.
				if (changed != 1)
				{
					throw new CommonException(ERROR_STAMP);
				}
				row["Stamp"] = stamp;
			}
			data.AcceptChanges();
		}

		/// <summary>删除节点和它的全部下级节点；节点不存在时返回 false</summary>
		public bool Delete(int nodeID, string nodeProperty)
		{
			ArrayList ids = new ArrayList();
			ids.Add(nodeID);
			FirmSortData all = GetAllNode();
			// Breadth-first: ids grows while the loop runs, so each child found is later searched
			// for its own children. Node 5 with child 8, which has child 12, gives 5, 8, 12.
			for (int i = 0; i < ids.Count; i++)
			{
				foreach (DataRow child in all.Tables["FirmSort"].Select("FatherID = " + ids[i]))
				{
					ids.Add(child["NodeID"]);
				}
			}
			int deleted = 0;
			// Rows are deleted from the end of the list, so descendants go before their ancestors.
			// Each delete is a separate statement.
			for (int i = ids.Count - 1; i >= 0; i--)
			{
				deleted += SqlHelper.Execute(strConn, "delete from HB_FirmSort where NodeID = @p0", ids[i]);
			}
			// Returns true if any row, the node or a descendant, was deleted.
			return deleted > 0;
		}
	}
}
