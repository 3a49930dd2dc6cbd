/*
 * Collects the messages and per-element parameter sets from a calculation run. Success is worked
 * out from the messages, and parameter sets for the same element are merged into one entry.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Electrical.Ecodial
{
    public class EcodialResult
    {
        public EcodialResult()
        {
            Messages = new List<EcodialResultMessage>();
            Parameters = new List<EcodialResultParameters>();
        }

        /// <summary>
        /// False as soon as any message has Error criticality; other criticalities do not affect
        /// it, and an empty list counts as success.
        /// </summary>
        public bool IsSuccess
        {
            get
            {
                foreach (EcodialResultMessage msg in Messages)
                {
                    if (msg.Criticality == EcodialResultCriticality.Error)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public List<EcodialResultMessage> Messages { get; set; }

        public List<EcodialResultParameters> Parameters { get; private set; }

        public void AddMessage(EcodialResultCriticality criticality, EcodialResultType rt, string message)
        {
            Messages.Add(new EcodialResultMessage(criticality, rt, message));
        }

        public void AddMessage(EcodialResultCriticality criticality, string message)
        {
            Messages.Add(new EcodialResultMessage(criticality, message));
        }

        public void AddMessage(EcodialResultMessage msg)
        {
            Messages.Add(msg);
        }

        /// <summary>
        /// If a set for the same ElemId is already stored, the new set is merged into it through
        /// Add and not stored itself; otherwise it is appended.
        /// </summary>
        public void AddParameters(EcodialResultParameters result)
        {
            foreach (EcodialResultParameters eprs in Parameters)
            {
                if (eprs.ElemId == result.ElemId)
                {
                    eprs.Add(result);
                    return;
                }
            }

            Parameters.Add(result);
        }

        /// <summary>
        /// Returns the first set for the element, or null if there is none. When sets are added
        /// only through AddParameters, each element has at most one.
        /// </summary>
        public EcodialResultParameters ParametersByPanel(ElementId elemId)
        {
            return Parameters.Where(x => x.ElemId == elemId).ToList().FirstOrDefault();
        }
    }
}
