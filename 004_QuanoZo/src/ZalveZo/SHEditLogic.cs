/*
 * Works out batch arrangement positions for supports along one pipe by passing the pipe's identity
 * and the arrangement data to the SH interaction layer. It returns 0 when no interaction layer is
 * available, and otherwise whatever CalculateBatchArrangeSH returns.
 */
using System.Collections.Generic;
using BrabeRex;
using BelviLixPluginsBelviLixUtil;
using System.Resources;
using AlveVia;

namespace ZalveZo
{
    public partial class SHEditLogic
    {
        public static int getBatchArrangeSHPosition(MEPSystem sysType, MEPModelData pipedata, Dictionary<int, SHBatchArrangeData> dictarrangedata, 
            Point3D outPipePt, Dictionary<Point3D, MEPModelData> PostionToMEPIds)
        {
            List<ElementIdentify> PipeElementIdentityList = null;
            ISHInteraction csSHInteraction = null;
            PipeElementIdentityList = null;

            csSHInteraction = SHInteractionManager.GetInstance().SHInteraction;
            if (null == csSHInteraction)
            {
                return 0;
            }

            PipeElementIdentityList = new List<ElementIdentify>();
            // A null pipedata gives an empty identity list rather than an error.
            if (null != pipedata)
            {
                ElementIdentify PipeElement = new ElementIdentify(pipedata.Id, pipedata.LinkInstanceID);
                PipeElementIdentityList.Add(PipeElement);
            }
            
            return csSHInteraction.CalculateBatchArrangeSH(sysType, PipeElementIdentityList, dictarrangedata, outPipePt, PostionToMEPIds);
        }
    }
}
