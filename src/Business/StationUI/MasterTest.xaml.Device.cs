/*
 * Fetches stock quantity and barcode for one bucket on a BackgroundWorker and writes them to the
 * chosen scale's real-time values for display. Both fields are cleared when the query returns too
 * few tables, so a stale value is not left on screen.
 */
using System;
using System.ComponentModel;
using AutoWeighingSystem.Business.Common;
using AutoWeighingSystem.Business.PropertyUI;
using AutoScale.Model.AWS;
using Common;
using System.Data;
using AutoScale.Model;
using AutoScale.BLL;
using SystemClass = AutoWeighingSystem.Business.Common.SystemClass;

namespace AutoWeighingSystem.Business.StationUI
{
    public partial class MasterTest
    {

        //获取原材料信息
        public void GetMaterialInfo(string strScale, AutoScale.Model.AWS.BucketsModel bucketsModel)
        {
            // Runs off the calling thread; the caller does not wait, and the values change
            // whenever the query returns.
            BackgroundWorker bws = new BackgroundWorker();
            bws.DoWork += new DoWorkEventHandler(delegate
            {
                try
                {
                    DataSet ds = b_MaterialAndTanks.GetMaterialQty(bucketsModel);
                    // Needs at least two tables: row 0 of table 0 holds MaterialQty and row 0 of
                    // table 1 holds Barcode. A null result or fewer tables clears both fields for
                    // the scale.
                    if (ds != null && ds.Tables.Count > 1)
                    {
                        switch (strScale)
                        {
                            case "1":    //主磅
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    // The quantity is floored to a whole number before display,
                                    // e.g. 12.7 shows as "12" and -0.5 as "-1". A value that does
                                    // not parse throws and lands in the catch.
                                    SystemClass.RealTimeValue.HostRealTimeValue.MaterialWeight = Math.Floor(Convert.ToDouble(ds.Tables[0].Rows[0]["MaterialQty"].ToString())).ToString();
                                }
                                else
                                {
                                    SystemClass.RealTimeValue.HostRealTimeValue.MaterialWeight = "";
                                }

                                // Each table is checked on its own, so a stock row without a
                                // barcode row still shows the quantity with an empty barcode.
                                if (ds.Tables[1].Rows.Count > 0)
                                {
                                    SystemClass.RealTimeValue.HostRealTimeValue.MaterialBarcode = ds.Tables[1].Rows[0]["Barcode"].ToString();
                                }
                                else
                                {
                                    SystemClass.RealTimeValue.HostRealTimeValue.MaterialBarcode = "";
                                }
                                break;
                            case "2":    //副磅
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialWeight = Math.Floor(Convert.ToDouble(ds.Tables[0].Rows[0]["MaterialQty"].ToString())).ToString();
                                }
                                else
                                {
                                    SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialWeight = "";
                                }
                                if (ds.Tables[1].Rows.Count > 0)
                                {
                                    SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialBarcode = ds.Tables[1].Rows[0]["Barcode"].ToString();
                                }
                                else
                                {
                                    SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialBarcode = "";
                                }
                                break;
                            case "3":    //液体
                                if (ds.Tables[0].Rows.Count > 0)
                                {
                                    SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialWeight = Math.Floor(Convert.ToDouble(ds.Tables[0].Rows[0]["MaterialQty"].ToString())).ToString();
                                }
                                else
                                {
                                    SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialWeight = "";
                                }
                                if (ds.Tables[1].Rows.Count > 0)
                                {
                                    SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialBarcode = ds.Tables[1].Rows[0]["Barcode"].ToString();
                                }
                                else
                                {
                                    SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialBarcode = "";
                                }
                                break;
                        }
                    }
                    else
                    {
                        // An unknown strScale changes nothing in either branch.
                        switch (strScale)
                        {
                            case "1":    //主磅
                                SystemClass.RealTimeValue.HostRealTimeValue.MaterialWeight = "";
                                SystemClass.RealTimeValue.HostRealTimeValue.MaterialBarcode = "";
                                break;
                            case "2":    //副磅
                                SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialWeight = "";
                                SystemClass.RealTimeValue.DeputyRealTimeValue.MaterialBarcode = "";
                                break;
                            case "3":    //液体
                                SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialWeight = "";
                                SystemClass.RealTimeValue.LiquidRealTimeValue.MaterialBarcode = "";
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged under the device-receive type, and any field not yet
                    // written keeps its previous value.
                    global::Common.Log.GetIns().WriteErrorLog(ex,global::Common.Log.LogType.设备接收);
                }
            });
            bws.RunWorkerCompleted += new RunWorkerCompletedEventHandler(delegate
            {
                bws.Dispose();
            });
            bws.RunWorkerAsync();
        }

    }
}
