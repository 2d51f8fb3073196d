/*
 * Bundles the arguments of several turnover report calls behind parameterless void methods.
 * TurnoverRequest holds the owning Turnover instance, filters, period and output settings, and a
 * shared library object; RunCashTurnover forwards these to Owner.getCashturnover.
 * TurnoverReportRunner wraps a TurnoverRequest and three remark strings. Each of its Run methods
 * forwards the same request values to a different Owner method, putting its own remark where the
 * cash call passes ProductName.
 */
using System;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Data.Odbc;
using Velmera;

namespace Turnoverdetails
{
    public partial class Turnover
    {
        private sealed class TurnoverRequest
        {
            /// <summary>
            /// Instance whose report methods are called; a null Owner makes a Run method throw
            /// NullReferenceException.
            /// </summary>
            public Turnover Owner;
            public int ClientFlag;
            public string ClientCode;
            public int EntireExchange;
            public string ExchangeCode;
            public int ReportYear;
            public int ReportMonth;
            public System.DateTime FromDate;
            public System.DateTime ToDate;
            public int ClientType;
            public int SegmentId;
            public int ProductId;
            public string ProductCode;
            public string ProductName;
            public string BranchCode;
            public int ReportMode;
            public int Scope;
            public int OutputFormat;
            /// <summary>
            /// Passed whole as the last argument and also read for gcFirmnumber at each call.
            /// </summary>
            public Velmera.branomex CommonLib;

            public void RunCashTurnover()
            {
                // Any result of getCashturnover is not kept.
                Owner.getCashturnover(ClientFlag, ClientCode, EntireExchange, ExchangeCode, ReportYear, ReportMonth, FromDate, ToDate,
                    ClientType, SegmentId, ProductId, ProductCode, ProductName, BranchCode, ReportMode, Scope, OutputFormat,
                    CommonLib.gcFirmnumber, CommonLib);
            }
        }

        private sealed class TurnoverReportRunner
        {
            /// <summary>
            /// Read at each call, so changes to the request after setup affect later runs.
            /// </summary>
            public TurnoverRequest Context;
            /// <summary>
            /// Each remark is used by one Run method only, in the slot RunCashTurnover fills with
            /// ProductName.
            /// </summary>
            public string ForfeitRemark;
            public string InclBrokerRemark;
            public string RefundRemark;

            public void RunForfeitTurnover()
            {
                // The request's ProductName is not passed here; ForfeitRemark takes its place.
                Context.Owner.getTurnoverforfo(Context.ClientFlag, Context.ClientCode, Context.EntireExchange, Context.ExchangeCode,
                    Context.ReportYear, Context.ReportMonth, Context.FromDate, Context.ToDate, Context.ClientType, Context.SegmentId,
                    Context.ProductId, Context.ProductCode, ForfeitRemark, Context.BranchCode, Context.ReportMode, Context.Scope,
                    Context.OutputFormat, Context.CommonLib.gcFirmnumber, Context.CommonLib);
            }

            public void RunInclBrokerageTurnover()
            {
                Context.Owner.getTurninclbrok(Context.ClientFlag, Context.ClientCode, Context.EntireExchange, Context.ExchangeCode,
                    Context.ReportYear, Context.ReportMonth, Context.FromDate, Context.ToDate, Context.ClientType, Context.SegmentId,
                    Context.ProductId, Context.ProductCode, InclBrokerRemark, Context.BranchCode, Context.ReportMode, Context.Scope,
                    Context.OutputFormat, Context.CommonLib.gcFirmnumber, Context.CommonLib);
            }

            public void RunRefundTurnover()
            {
                Context.Owner.getTurnoverrefund(Context.ClientFlag, Context.ClientCode, Context.EntireExchange, Context.ExchangeCode,
                    Context.ReportYear, Context.ReportMonth, Context.FromDate, Context.ToDate, Context.ClientType, Context.SegmentId,
                    Context.ProductId, Context.ProductCode, RefundRemark, Context.BranchCode, Context.ReportMode, Context.Scope,
                    Context.OutputFormat, Context.CommonLib.gcFirmnumber, Context.CommonLib);
            }
        }
    }
}
