/*
 * Drives FunctionInvokeHandler the way the embedded browser would: each test hands
 * OnFunctionInvoke a JSExtInvokeArgs that carries a function name and its arguments. Each test
 * then checks three things: the value written back to the page in ReturnValue, the closing actions
 * passed to CloseWindowHandler, and the Data and Function the handler keeps.
 * ResultHandler.TryGetResultFromData turns those kept values into the result the caller would see.
 * It also takes whether a custom invoker was set.
 */
using System.Collections.Generic;
using System.Linq;
using EO.WebBrowser;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Handlers;
using Xunit;

namespace RenriRix.Tests
{
    /// <summary>The catalogue page's calls as the browser hands them to Browse's handler, and the result Browse builds from them.</summary>
    public class BrowseFunctionTests
    {
        [Fact]
        public void InsertProductSetClosesTheBrowserAndGivesItsProducts()
        {
            var closings = new List<ClosingActionType>();
            // Collecting closings in a list lets each test assert that exactly one close was
            // requested, not merely that one happened.
            var handler = new FunctionInvokeHandler { CloseWindowHandler = closings.Add };
            // The single argument is the page's JSON as one string; the second product has no
            // VariantQpdId, so only the first gets a VariantID.
            var call = new JSExtInvokeArgs("InsertProductSet", new object[]
            {
                @"{ ""ProductDataList"": [ { ""ProductQpdId"": ""FAM-1"", ""VariantQpdId"": ""V-1"" }, { ""ProductQpdId"": ""FAM-2"" } ], ""DalneNexToken"": ""t"" }"
            });

            // No sender is passed; the handler works only from the call.
            handler.OnFunctionInvoke(null, call);

            Assert.Equal(true, call.ReturnValue);
            Assert.Equal(ClosingActionType.CLOSE, Assert.Single(closings));
            // The handler's three kept values go in together; with no custom invoker set, the
            // result must come from the InsertProductSet data.
            Assert.True(ResultHandler.TryGetResultFromData(handler.Data, handler.Function, handler.HasCustomFunctionInvokerHandler, out var result));
            Assert.Equal(BrowseResultType.Success, result.Type);
            Assert.Equal(new[] { "FAM-1", "FAM-2" }, result.ProductDataSet.ProductDataList.Select(p => p.ProductID));
            Assert.Equal("V-1", result.ProductDataSet.ProductDataList[0].VariantID);
        }

        [Fact]
        public void HostsCustomFunctionAnswersThePageAndItsDataBecomesTheResult()
        {
            var closings = new List<ClosingActionType>();
            // The lambda answers only CustomInvoke and returns null for any other name; the page's
            // single argument arrives as response, so ResultData becomes "host:door-42".
            var handler = new FunctionInvokeHandler
            {
                CloseWindowHandler = closings.Add,
                CustomFunctionInvokerHandler = (func, response) => func == "CustomInvoke"
                    ? new CustomFunctionInvokeResult { ResultData = "host:" + response, ReturnValue = "ok", CloseDialog = true }
                    : null,
            };
            var call = new JSExtInvokeArgs("CustomInvoke", new object[] { "door-42" });

            handler.OnFunctionInvoke(null, call);

            Assert.Equal("ok", call.ReturnValue);
            Assert.Equal(ClosingActionType.CLOSE, Assert.Single(closings));
            Assert.True(ResultHandler.TryGetResultFromData(handler.Data, handler.Function, handler.HasCustomFunctionInvokerHandler, out var result));
            // A custom function's ResultData reaches the result as CustomData, not as a product
            // list.
            Assert.Equal("host:door-42", result.ProductDataSet.CustomData);
        }

        [Fact]
        public void HostsCustomFunctionGetsACallWithoutArguments()
        {
            var handler = new FunctionInvokeHandler
            {
                CustomFunctionInvokerHandler = (func, response) => new CustomFunctionInvokeResult { ResultData = "rows", ReturnValue = "ok" },
            };
            // An empty argument array must not stop the custom invoker from being called: both its
            // return value and its ResultData come through.
            var call = new JSExtInvokeArgs("GetData", new object[0]);

            handler.OnFunctionInvoke(null, call);

            Assert.Equal("ok", call.ReturnValue);
            Assert.Equal("rows", handler.Data);
        }
    }
}
