/*
 * Keeps a process-wide registry from MessageEnum values to delegate lists, so code can call
 * handlers registered elsewhere by message key. Handlers run through DynamicInvoke in registration
 * order, with arguments checked only at call time. A handler that throws stops the ones after it.
 */
using System;
using System.Collections.Generic;

namespace NorroVan.Utils
{
    public class MessageHandle
    {
        static Dictionary<MessageEnum, List<Delegate>> messageDic = new Dictionary<MessageEnum, List<Delegate>>();

        /// <summary>
        /// Registering the same delegate twice adds it twice, and it then runs twice per message.
        /// </summary>
        public static void Register(MessageEnum messageHanle, Delegate dele)
        {
            if(messageDic.ContainsKey(messageHanle))
            { 
                messageDic[messageHanle].Add(dele);
            }
            else
            {
                messageDic.Add(messageHanle, new List<Delegate> { dele });
            }
        }

        public static void Invoke(MessageEnum messageHanle, params object[] args)
        {
            if (messageDic.ContainsKey(messageHanle))
            {
                foreach (Delegate dele in messageDic[messageHanle])
                {
                    dele.DynamicInvoke(args);
                }
            }
        }

        /// <summary>
        /// Returns the result of the earliest registered handler only, or null when none is
        /// registered.
        /// </summary>
        public static object InvokeOnlyOneResult(MessageEnum messageHanle, params object[] args)
        {
            if (messageDic.ContainsKey(messageHanle))
            {
                foreach (Delegate dele in messageDic[messageHanle])
                {
                    return dele.DynamicInvoke(args);
                }
            }

            return null;
        }

        /// <summary>
        /// A delegate argument binds to this overload rather than the params one and is passed as
        /// the handlers' single argument.
        /// </summary>
        public static void Invoke(MessageEnum messageHanle, Delegate args)
        {
            if (messageDic.ContainsKey(messageHanle))
            {
                foreach (Delegate dele in messageDic[messageHanle])
                {
                    dele.DynamicInvoke(new object[] { args });
                }
            }
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        public static void Clear()
        {
            messageDic.Clear();
        }
    }
}
