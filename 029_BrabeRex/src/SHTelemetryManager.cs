/*
 * Builds one telemetry record from an event name, a command name, an account hash and any number
 * of named properties. UpdateProperty fills a lazily created dictionary. GetTelemetryObject
 * returns a fixed TelemetryObject when no properties exist. Otherwise it returns an ExpandoObject
 * whose members are hashUID, cmdName and each property. EventName is stored but is put into
 * neither object.
 */
using System;
using System.Collections.Generic;

namespace BrabeRex
{
    /*
     * SH项目的遥测数据管理
     */
    public class SHTelemetryManager
    {
        public string EventName;                                    // 事件名称
        public string CmdName;                                      // 命令名称
        public int HashUID;                                         // 账号信息哈希值
        public Dictionary<string, object> PropertyNameToValues;     // 属性名称与属性值的字典

        // 构造
        public SHTelemetryManager(string eventName, string cmdName, int hashUID)
        {
            this.EventName = eventName;
            this.CmdName = cmdName;
            this.HashUID = hashUID;
        }

        public SHTelemetryManager()
        {

        }

        /// <summary>
        /// A null name or value is ignored without error. Setting an existing name overwrites it,
        /// so the last value wins.
        /// </summary>
        public void UpdateProperty(string propertyName, Object propertyValue)
        {
            if ((propertyName == null) || (null == propertyValue))
            {
                return;
            }

            if (PropertyNameToValues == null)
            {
                PropertyNameToValues = new Dictionary<string, Object>();
            }

            if (PropertyNameToValues != null)
            {
                if (PropertyNameToValues.ContainsKey(propertyName))
                {
                    PropertyNameToValues[propertyName] = propertyValue;
                }
                else
                {
                    PropertyNameToValues.Add(propertyName, propertyValue);
                }
            }
        }

        /*
         * 获取上报的Telemetry对象
         */
        public Object GetTelemetryObject()
        {
            if ((PropertyNameToValues == null) || (PropertyNameToValues.Count == 0))
            {
                var teleObj = new TelemetryObject();
                teleObj.cmdName = CmdName;                  // 设置命名名称字符
                teleObj.hashUID = HashUID;                  // 设置账号信息哈希值
                return teleObj;
            }
            else
            {
                // Casting the ExpandoObject to IDictionary lets members be added by name at
                // runtime.
                var expandoObj = new System.Dynamic.ExpandoObject();
                var expandoDict = (IDictionary<string, object>)expandoObj;
                expandoDict.Add("hashUID", HashUID);                  // 设置账号信息哈希值
                expandoDict.Add("cmdName", CmdName);                  // 设置命名名称字符

                if ((PropertyNameToValues != null) && (PropertyNameToValues.Count > 0))
                {
                    foreach (var item in PropertyNameToValues)
                    {
                        // A property named "hashUID" or "cmdName" makes Add throw
                        // ArgumentException, because those keys were added just above.
                        expandoDict.Add(item.Key, item.Value);
                    }
                }

                return expandoObj;
            }
        }
    }

    /// <summary>
    /// Its property names match the expando keys hashUID and cmdName, so both result forms expose
    /// the same member names.
    /// </summary>
    public class TelemetryObject
    {
        private string cmd;
        public string cmdName
        {
            get { return cmd; }
            set { cmd = value; }
        }

        private int hashCode;
        public int hashUID
        {
            get { return hashCode; }
            set { hashCode = value; }
        }
    }
}
