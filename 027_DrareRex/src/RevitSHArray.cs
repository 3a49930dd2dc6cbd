/*
 * Performs a queued array copy of a family instance during Revit's idle time. subscribe hooks the
 * Idling event once and remembers the document, setInstanceID names the source element by unique
 * id, and setData queues the request; the next idle tick runs the copy inside one transaction and
 * clears the request, so it executes once. All state is static and shared, so one document and one
 * pending request exist at a time, and unsubscribe drops the document so the handler does nothing
 * further.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using BrabeRex;
using AlveVia;

namespace DrareRex
{
    public class RevitSHArray
    {
        public RevitSHArray()
        {
        }

        public static void subscribe(UIControlledApplication uicApp, Document doc)
        {
            if (false == m_subscribing)
            {
                // The flag prevents a second registration, which would make each idle tick run the
                // handler twice.
                uicApp.Idling += new EventHandler<IdlingEventArgs>(onIdling);
                m_doc = doc;
                m_subscribing = true;
            }
        }

        public static void unsubscribe(UIControlledApplication uicApp)
        {
            if (true == m_subscribing)
            {
                // Removing with a fresh delegate works because delegates built from the same
                // static method compare equal.
                uicApp.Idling -= new EventHandler<IdlingEventArgs>(onIdling);
                m_doc = null;
                m_subscribing = false;
            }
        }

        public static void setData(SHArrayData data)
        {
            m_data = data;
        }

        public static void setInstanceID(string id)
        {
            m_instanceID = id;
        }


        private static void onIdling(object sender, IdlingEventArgs ea)
        {
            if ((null != m_data) && (null != m_doc))
            {
                Transaction transaction = new Transaction(m_doc);
                try
                {
                    if (transaction.Start("Array S&H") == TransactionStatus.Started)
                    {

                        Element elem = null;
                        // GetElement with a string looks the element up by its unique id.
                        elem = m_doc.GetElement(m_instanceID);
                        if (null != elem)
                        {
                            // Only exact FamilyInstance elements are copied; the copy direction is
                            // the internal normal of the first MEP data returned for the instance.
                            if (elem.GetType() == typeof(FamilyInstance))
                            {
                                FamilyInstance instance = (FamilyInstance)elem;
                                SHInstance shInstance = null;
                                ISHInteraction shInteraction = AlveVia.SHInteractionManager.GetInstance().SHInteraction;
                                shInstance = ConvertUtility.convertElementToSHInstance(instance);
                                MEPDataList meps = null;
                                meps = shInteraction.getMepDatasBySH(shInstance);
                                if ((null != meps) && (meps.Count > 0))
                                {
                                    Vector3D direction = default(Vector3D);
                                    Point3D pnt1 = default(Point3D);
                                    Point3D pnt2 = default(Point3D);
                                    meps[0].GetInternalNormal(ref direction, ref pnt1, ref pnt2);
                                    ICollection<ElementId> newInstances = null;
                                    // Each copy is made from the original instance at i times the
                                    // offset: with Num 3 the copies sit at 1, 2 and 3 offsets
                                    // along the direction.
                                    for (int i = 1; i <= m_data.Num; ++i)
                                    {
                                        XYZ offsetVector;
                                        offsetVector = ConvertUtility.ConvertInchValue(m_data.Offset) * i * ConvertUtility.ConvertXYZ(ref direction);
                                        newInstances = ElementTransformUtils.CopyElement(m_doc, instance.Id, offsetVector);
                                    }
                                    // newInstances holds only the last copy's ids; when it is a
                                    // single element, its unique id becomes the new source, so a
                                    // later request continues from the end of this array.
                                    if (newInstances.Count == 1)
                                    {
                                        foreach (ElementId ElemId in newInstances)
                                        {
                                            elem = m_doc.GetElement(ElemId);
                                            m_instanceID = elem.UniqueId;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                    // The request is dropped before the rollback and rethrow so a failing copy is
                    // not retried on every idle tick.
                    m_data = null;
                    transaction.RollBack();
                    throw;
                }
                transaction.Commit();
                m_data = null;
            }
        }

        private static bool m_subscribing = false;
        private static SHArrayData m_data = null;
        private static Document m_doc = null;
        private static string m_instanceID = null;
    }
}
