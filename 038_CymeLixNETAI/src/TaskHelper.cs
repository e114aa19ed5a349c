/*
 * Queries the cost of one or more task types from the native layer, and returns the call's error
 * together with a map from PointType to cost.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CymeLix.NET.NativeLayer;
using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.AI
{
    public static class TaskHelper
    {
        public static Tuple<Error, IDictionary<PointType, int>> QueryTasksCost(string clientId, string token, PointType types, string version = "v1.0.0.1")
        {
            IDictionary<PointType, int> listResult = new Dictionary<PointType, int>();

            DEFAULTREQUESTHEADERS headers = new DEFAULTREQUESTHEADERS();
            headers.ClientId = clientId;
            headers.Token = token;

            QUERYCOSTRESPONSE queryResult = new QUERYCOSTRESPONSE();
            queryResult.CommonData = new RESPONSERESULT();
            Error error = new Error();
            // The types are passed as a uint. Entries are read only when the native call returns
            // true; otherwise the map comes back empty.
            if (EllemexAI_QueryTaskCost(ref headers, version, (uint)types, ref error, ref queryResult))
            {
                IntPtr entryPtr = queryResult.CostResultArray;
                for (int i = 0; i < queryResult.CostResultArraySize; i++)
                {
                    COSTRESULT cr = (COSTRESULT)Marshal.PtrToStructure(entryPtr, typeof(COSTRESULT));
                    entryPtr += Marshal.SizeOf(typeof(COSTRESULT));

                    // Dictionary.Add throws if the native array lists the same PointType twice.
                    listResult.Add(cr.PointType, cr.Cost);
                }

                // Freed after every COSTRESULT has been copied out.
                CommonNativeWrapper.EllemexAPI_Helper_FreeArray(queryResult.CostResultArray, nameof(COSTRESULT));
            }

            return new Tuple<Error, IDictionary<PointType, int>>(error, listResult);
        }
    }
}
