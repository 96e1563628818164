/*
 * Shared helpers for the index-search pages: binding an index tree control, unpacking the rows an
 * index tree returns as selected, and building the firm-sort data limited to a sample's firms.
 * Each selected row has a packed first column of the form code&type&name and a label in its second
 * column. The two Get...Index methods split that column on '&' and rearrange the parts.
 * GetExactFirmSortDataForSearches loads firm-sort nodes, with or without the other-firm list, and
 * then narrows them against the given FirmData. The class keeps no state between calls.
 */
using System;


using SELSARO.HBBB.Common.Data;
using SELSARO.HBBB.Common.Enum;
using SELSARO.HBBB.Common.Util;
using SELSARO.HBBB.BusinessFacade;

using SELSARO.HBBB.WebControls;

namespace SELSARO.HBBB.Web.aspx.IndexSearches
{
    /// <summary>
    /// 指标查询封装类
    /// </summary>
    public class IndexSearches
    {
        #region 页面操作
        /// <summary>
        /// 设置指标信息
        /// </summary>
        /// <param name="indexData">指标数据集</param>
        public void SetIndexTreeListSelect(IndexData indexData, SELSARO.HBBB.WebControls.TreeListSelect ctrlTree)
        {
            // Both the tree source and the select rule are set before DataBind, so the bind sees
            // them.
            ctrlTree.DataSourceTree = new TreeViewBuilderIndex(indexData);
            ctrlTree.SelectRule = "Index";

            ctrlTree.DataBind();
        }

        /// <summary>
        /// 执行报表查询中，得到所选择的统计指标信息
        /// </summary>
        /// <param name="indexDataArray">所选择的统计指标集</param>
        /// <param name="para">分析表查询参数</param>
        /// <param name="complexIndexData">复合指标公式集-在函数执行过程中赋值</param>
        /// <returns>参数</returns>
        public SearchesTypeEnum.IndexSearchesParaInfo GetSelectedIndexData(string[,] indexDataArray, SearchesTypeEnum.IndexSearchesParaInfo para, ref string complexIndexData)
        {
            // Works in two passes. The first pass sorts row positions into a basic group and a
            // complex group. The second pass copies code and label for each group. Only type "B"
            // is basic; every other type, including a blank one, goes to the complex group.
            string strIndexLabel;
            string strIndexType;
            string strIndexCode;
            string strIndexName;
            string strBasicIndexLabelArray = "";
            string strComplexIndexLabelArray = "";

            int i;
            string[] strIndexTypeMgt;
            for (i = 0; i < indexDataArray.GetLength(0); i++)
            {
                // Positions are collected as '+'-joined strings: for types B, C, B the basic
                // string becomes "0+2" and the complex string "1". Column 0 needs at least two '&'
                // parts here, or reading part [1] throws.
                strIndexLabel = indexDataArray[i, 1];
                strIndexTypeMgt = indexDataArray[i, 0].Split('&');
                strIndexType = strIndexTypeMgt[1];

                if (strIndexType == "B" && strBasicIndexLabelArray == "")
                {
                    strBasicIndexLabelArray = i + "";
                }
                else if (strIndexType == "B" && strBasicIndexLabelArray != "")
                {
                    strBasicIndexLabelArray = strBasicIndexLabelArray + "+" + i;
                }
                else if (strComplexIndexLabelArray == "")
                {
                    strComplexIndexLabelArray = i + "";
                }
                else
                {
                    strComplexIndexLabelArray = strComplexIndexLabelArray + "+" + i;
                }
            }

            //存储基础指标名称及标识字符串的数组，统计指标名称及标识字符串的数组
            string[] strBasicIndexLabelArr = strBasicIndexLabelArray.Split('+');
            // An empty group string splits to one empty element, so each array is used only behind
            // its != "" check; Int32.Parse on that element would throw.
            string[] strComplexIndexLabelArr = strComplexIndexLabelArray.Split('+');

            //存储基础指标标识的数组
            string[,] strBasicIndexArray;

            //存储相应统计指标标识的数组
            string[,] strComplexIndexArray;

            //根据基础指标标识字符串数组，形成相应基础指标名称和标识数组
            if (strBasicIndexLabelArray != "")
            {
                // Output rows are [code, label] in selection order: with "0+2", output row 0 comes
                // from input row 0 and output row 1 from input row 2. When there are no basic
                // rows, para.BasicIndexArray is left as the caller passed it.
                strBasicIndexArray = new string[strBasicIndexLabelArr.Length, 2];
                for (i = 0; i < strBasicIndexLabelArr.Length; i++)
                {
                    strIndexLabel = indexDataArray[Int32.Parse(strBasicIndexLabelArr[i]), 1];
                    strIndexTypeMgt = indexDataArray[Int32.Parse(strBasicIndexLabelArr[i]), 0].Split('&');
                    strIndexCode = strIndexTypeMgt[0];
                    strBasicIndexArray[i, 0] = strIndexCode;
                    strBasicIndexArray[i, 1] = strIndexLabel;
                }
                para.BasicIndexArray = strBasicIndexArray;
            }

            //根据统计指标标识字符串数组，形成相应统计指标名称和标识数组
            if (strComplexIndexLabelArray != "")
            {
                strComplexIndexArray = new string[strComplexIndexLabelArr.Length, 2];

                for (i = 0; i < strComplexIndexLabelArr.Length; i++)
                {
                    strIndexLabel = indexDataArray[Int32.Parse(strComplexIndexLabelArr[i]), 1];
                    strIndexTypeMgt = indexDataArray[Int32.Parse(strComplexIndexLabelArr[i]), 0].Split('&');
                    strIndexCode = strIndexTypeMgt[0];
                    // Complex rows also need a third '&' part, the name, which feeds the formula
                    // string.
                    strIndexName = strIndexTypeMgt[2];
                    strComplexIndexArray[i, 0] = strIndexCode;
                    strComplexIndexArray[i, 1] = strIndexLabel;

                    // complexIndexData is appended to, not reset: entries are label&name joined by
                    // '|', e.g. "L1&N1|L2&N2". A caller that wants only this call's entries must
                    // pass an empty string.
                    if (complexIndexData == "")
                    {
                        complexIndexData = strIndexLabel + "&" + strIndexName;
                    }
                    else
                    {
                        complexIndexData += "|" + strIndexLabel + "&" + strIndexName;
                    }
                }
                para.ComplexIndexArray = strComplexIndexArray;
            }

            // The para object passed in is returned, with each array set only when its group had
            // rows.
            return para;
        }

        /// <summary>
        /// 返回所选择的统计指标信息
        /// </summary>
        /// <param name="indexDataArray">所选择的统计指标集</param>
        /// <returns>所选择的统计指标信息</returns>
        public string[,] GetSelectedIndexDataArray(string[,] indexDataArray)
        {
            string strIndexLabel;
            string strIndexType;
            string strIndexCode;
            string strIndexName;
            // One output row per input row, in the same order, with columns [code, type, name,
            // label]. For example, "A01&B&Sales" labelled "L" becomes [A01, B, Sales, L]. Every
            // column 0 needs three '&' parts. An empty input yields a 0×4 array.
            string[,] strIndexDataArray = new string[indexDataArray.GetLength(0), 4];
            int i;
            string[] strIndexTypeMgt;
            for (i = 0; i < indexDataArray.GetLength(0); i++)
            {
                strIndexLabel = indexDataArray[i, 1];
                strIndexTypeMgt = indexDataArray[i, 0].Split('&');
                strIndexType = strIndexTypeMgt[1];
                strIndexCode = strIndexTypeMgt[0];
                strIndexName = strIndexTypeMgt[2];

                strIndexDataArray[i, 3] = strIndexLabel;
                strIndexDataArray[i, 0] = strIndexCode;
                strIndexDataArray[i, 1] = strIndexType;
                strIndexDataArray[i, 2] = strIndexName;
            }
            return strIndexDataArray;
        }

        /// <summary>
        /// 返回查询必需的树文件选择
        /// </summary>
        /// <param name="conn">连接字符串</param>
        /// <param name="firmData">必须集合</param>
        /// <param name="isIncludeOther">是否包括其它节点</param>
        /// <returns>返回选择的集合</returns>
        public FirmSortData GetExactFirmSortDataForSearches(string conn, FirmData firmData, bool isIncludeOther)
        {
            // The empty set made here is always replaced by one of the two loads below.
            FirmSortData firmSortData = new FirmSortData();
            // With isIncludeOther the load includes the other-firm list. Either way, the
            // GetNodeInList call afterwards narrows the result against firmData on the cComCode
            // column.
            if (isIncludeOther)
            {
                firmSortData = new FirmSortSystem(conn).GetAllNodeIncludeOtherFirmList();
            }
            else
            {
                firmSortData = new FirmSortSystem(conn).GetAllNode();
            }

            //检索只保留所需节点
            firmSortData = new FirmSortSystem(conn).GetNodeInList(firmSortData, firmData, "cComCode");

            return firmSortData;
        }
        #endregion

    }
}
