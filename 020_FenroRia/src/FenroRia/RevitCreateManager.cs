/*
 * Builds pipe, duct, fitting, pipe accessory and sprinkler elements in a Revit document from an
 * ObriLia.RevitDocument model, using a RevitIdMap to turn model type and family names into Revit
 * type ids. CreateRevitElements runs fixed stages. It first loads the candidate family symbols
 * with their measured connectors, then creates segments in one transaction and fittings in
 * another. After that it creates pipe accessories, first connected ones and then free-standing
 * ones, and finally sprinklers. Each created element's integer id is written back to the model
 * element's RevitId, and later stages read those ids to find the Revit curves a fitting or
 * accessory must join. Fittings are chosen by connector count: one gives a takeoff, two an elbow
 * or transition, three a tee or lateral tee, four a cross. Accessories and sprinklers use the
 * family symbol whose average connector diameter is nearest the model size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using ObriLia;
using LannoTro;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Creation;

namespace FenroRia
{
    /// <summary>
    /// Has no instance fields, only constants. All per-run state (level list, symbol cache, pipe
    /// lists per system, ElementId cache) is created inside CreateRevitElements and passed down as
    /// arguments, so nothing is carried from one call to the next.
    /// </summary>
    public class RevitCreateManager
    {
        /// <summary>
        /// Largest Z difference between a pipe's start and end for the pipe to count as level and
        /// enter the sprinkler lookup lists. For example, start Z 10.0005 and end Z 10.0 differ by
        /// 0.0005, which is below 0.001, so the pipe is included.
        /// </summary>
        private const double elevationTol = 0.001;
        /// <summary>
        /// A segment is created only when its start-to-end distance is strictly greater than this.
        /// Shorter or zero-length segments make CreateRevitSegment return null.
        /// </summary>
        private const double revitMinTol = 0.00984251968503937;
        /// <summary>
        /// Angle margin, in radians, used by the two-connector fitting case. An angle between
        /// connector directions within this margin of 0 or of π selects a transition instead of an
        /// elbow.
        /// </summary>
        private const double tyeAngleThreshold = 0.08722;
        /// <summary>
        /// Angle margin, in radians, used by the three-connector fitting case. Two connector
        /// directions closer than this count as the straight run of a tee. The branch must also lie
        /// within this margin of π/2 before NewTeeFitting is tried.
        /// </summary>
        private const double tyeAngleThresholdMaxCs3 = 0.08726646259971647;

        /// <summary>
        /// Does nothing unless doc, revitDoc and mapSetting are all non-null. The stages must keep
        /// their order, because fittings, accessories and sprinklers look up the Revit curves by
        /// the RevitId values set in the segment stage. progress may be null. When given, it is
        /// incremented once per model element handled, and an abort throws ProgressCancelException.
        /// That exception rolls back only the stage that is open, then propagates; stages already
        /// committed stay in the document.
        /// </summary>
        public void CreateRevitElements(Autodesk.Revit.DB.Document doc,
            ObriLia.RevitDocument revitDoc, RevitIdMap mapSetting, IProgressOperation progress)
        {
            SortedList<double, Level> allLevels;
            Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>> familyIdToSymbolsCache;
            if (doc != null && revitDoc != null && mapSetting != null)
            {
                // Every creation helper picks its level from this list through
                // Module1.FindNearestLevel.
                allLevels = RevAPIUtils.GetAllLevels(doc);
                // Please create piping element first in system, pipe, conduit, ducting

                Dictionary<string, List<RevitMEPSegment>> systemToMEPForSprinkler = new Dictionary<string, List<RevitMEPSegment>>();
                // Maps a Revit family element id to each of its symbols and the connectors
                // measured on a temporary instance of that symbol. Only families listed in
                // FamilyMap for pipe accessories or sprinklers are loaded.
                // systemToMEPForSprinkler, declared above, maps a pipe system type name to the
                // level pipes of that system.
                familyIdToSymbolsCache = new Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>>();
                {
                    // A HashSet, so a family that several model names map to is loaded only once.
                    HashSet<int> allFamilyTypesId = new HashSet<int>();
                    foreach (KeyValuePair<EnumRevitCategory, Dictionary<int, RevitFamilyInstance>> pair in revitDoc.MEPFamilyInstances)
                    {
                        // Only pipe accessories and sprinklers choose among family symbols by
                        // size. Other categories never need the symbol cache.
                        if (pair.Key == EnumRevitCategory.PipeFittingAccess || pair.Key == EnumRevitCategory.SprinklerParts)
                        {
                            Dictionary<string, int> pairFamilyIdMap = null;
                            // Collects every id in the category's name map, not only the ids used
                            // by instances present in this model.
                            if (mapSetting.FamilyMap.TryGetValue(pair.Key, out pairFamilyIdMap))
                            {
                                foreach (KeyValuePair<string, int> family in pairFamilyIdMap)
                                {
                                    int familyTypeId = family.Value;
                                    allFamilyTypesId.Add(familyTypeId);
                                }
                            }
                        }
                    }

                    // Skips the load step when no family is mapped, so no empty transactions are
                    // opened.
                    if (allFamilyTypesId.Count > 0)
                    {
                        // Must run before the preprocessing call below and before any accessory or
                        // sprinkler is created, because all of them read the filled cache.
                        GetAndActiveSymbolsInTransaction(doc, allFamilyTypesId, familyIdToSymbolsCache);
                    }
                }
                // Receives the filled symbol cache, so it must stay after the load step and before
                // any model element is turned into a Revit element.
                PreprocessAccessory.PreprocessAccessoryPostion(revitDoc, mapSetting, familyIdToSymbolsCache);

                // One transaction holds all segments of all categories. Any exception, including
                // cancellation, discards every segment created in this stage.
                Transaction createMepSegmentTrans = new Transaction(doc);
                try
                {
                    createMepSegmentTrans.Start("Create MEP Segment");
                    // Shared by every CreateRevitSegment call in this loop, so each distinct type
                    // or system id gets a single ElementId object.
                    Dictionary<int, ElementId> intToElementID = new Dictionary<int, ElementId>();
                    foreach (KeyValuePair<EnumRevitCategory, Dictionary<int, RevitMEPSegment>> pair in revitDoc.MEPSegments)
                    {
                        EnumRevitCategory curRevitCate = pair.Key;
                        foreach (KeyValuePair<int, RevitMEPSegment> pair1 in pair.Value)
                        {
                            RevitMEPSegment pair1Seg = pair1.Value;
                            // Returns null when the system or type mapping is missing, the segment
                            // is too short, or Revit creation throws. In those cases RevitId keeps
                            // its previous value, so fittings attached to that segment are later
                            // skipped by their RevitId checks.
                            MEPCurve revitMepCur = CreateRevitSegment(doc, curRevitCate, pair1Seg, mapSetting, intToElementID, allLevels);

                            if (revitMepCur != null)
                            {
                                // This id is how the fitting, accessory and sprinkler stages reach
                                // the Revit curve from a model connection.
                                pair1Seg.RevitId = revitMepCur.Id.IntegerValue;
                            }

                            // Progress advances for every model segment, whether or not a Revit
                            // element was created.
                            if (progress != null)
                            {
                                progress.Increment();
                                if (progress.IsAbort())
                                {
                                    throw new ProgressCancelException();
                                }
                            }

                            // Builds the per-system lists of level pipes that CreateRevitSprinkler
                            // uses to decide whether a free sprinkler faces up or down. Every pipe
                            // system type seen gets a key, even when none of its pipes is level. A
                            // segment joins the list from its model data, whether or not its Revit
                            // creation succeeded.
                            if (curRevitCate == EnumRevitCategory.PipeCurves)
                            {
                                string systemType = pair1Seg.SystemType;
                                double pair1SegStartPointZ = pair1Seg.StartPoint.Z;
                                double pair1SegEndPointZ = pair1Seg.EndPoint.Z;
                                List<RevitMEPSegment> segListWtthSameSystemType = null;
                                if (!systemToMEPForSprinkler.TryGetValue(systemType, out segListWtthSameSystemType))
                                {
                                    segListWtthSameSystemType = new List<RevitMEPSegment>();
                                    systemToMEPForSprinkler.Add(systemType, segListWtthSameSystemType);
                                }
                                // Only pipes whose start and end Z values agree within
                                // elevationTol are kept, so sloped or vertical pipes never steer
                                // sprinkler orientation.
                                if (Math.Abs(pair1SegStartPointZ - pair1SegEndPointZ) < elevationTol)
                                {
                                    segListWtthSameSystemType.Add(pair1Seg);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rolls back the whole segment stage and rethrows, so none of the later stages
                    // run.
                    createMepSegmentTrans.RollBack();
                    throw ex;
                }
                // Reached only when the loop finished without an exception.
                createMepSegmentTrans.Commit();

                // All fittings of all four fitting categories are created in this single
                // transaction.
                Transaction transFit = new Transaction(doc);
                try
                {
                    transFit.Start("Create MEP Fitting");
                    foreach (KeyValuePair<EnumRevitCategory, Dictionary<int, RevitFamilyInstance>> pair in revitDoc.MEPFamilyInstances)
                    {
                        EnumRevitCategory curRevitCate = pair.Key;
                        // Accessories and sprinklers are also stored in MEPFamilyInstances but are
                        // skipped here. They are handled by the later stages.
                        switch (curRevitCate)
                        {
                            case EnumRevitCategory.CableTrayFittings:
                            case EnumRevitCategory.DuctFittings:
                            case EnumRevitCategory.PipeFitting:
                            case EnumRevitCategory.ConduitFittings:
                                foreach (KeyValuePair<int, RevitFamilyInstance> pair1 in pair.Value)
                                {
                                    RevitFamilyInstance pair1FaInstance = pair1.Value;

                                    // Returns null when the size count and connection count differ
                                    // or are outside 1 to 4, or when the connected curves have no
                                    // Revit ids yet.
                                    FamilyInstance fitting = CreateRevitFitting(doc, pair1FaInstance);
                                    if (fitting != null)
                                    {
                                        // Stored so that later processing of the model can map
                                        // this fitting back to its Revit element.
                                        pair1FaInstance.RevitId = fitting.Id.IntegerValue;
                                    }

                                    if (progress != null)
                                    {
                                        progress.Increment();
                                        if (progress.IsAbort())
                                        {
                                            throw new ProgressCancelException();
                                        }
                                    }
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    transFit.RollBack();
                    throw ex;
                }
                transFit.Commit();

                Dictionary<int, RevitFamilyInstance> specifiedFamilyTypeIdToEqus = null;
                // Pipe accessories are handled in two passes. The first pass tries to join each
                // accessory to its connected curves, each in its own transaction. Whatever that
                // pass returns null for is placed free-standing in a single shared transaction.
                if (revitDoc.MEPFamilyInstances.TryGetValue(EnumRevitCategory.PipeFittingAccess, out specifiedFamilyTypeIdToEqus))
                {
                    List<RevitFamilyInstance> pipeAccWithoutConns = new List<RevitFamilyInstance>();

                    //Pipe Accessory with -connections
                    foreach (KeyValuePair<int, RevitFamilyInstance> pair in specifiedFamilyTypeIdToEqus)
                    {
                        RevitFamilyInstance fa = pair.Value;
                        try
                        {
                            // No outer transaction is open here because this helper starts and
                            // commits its own. An exception inside it rolls back only that
                            // accessory and then propagates out of CreateRevitElements.
                            FamilyInstance pipeAcc = CreatePipeAccessoryWithConnetionInTransaction(doc, fa, mapSetting, familyIdToSymbolsCache, allLevels);
                            if (pipeAcc != null)
                            {
                                fa.RevitId = pipeAcc.Id.IntegerValue;
                            }
                            else
                            {
                                // Null covers every case the helper rejects: no connections, no
                                // mapped family, no cached symbols, or a connector count that
                                // matches neither the two-connector nor the one-connector branch.
                                pipeAccWithoutConns.Add(fa);
                            }
                            if (progress != null)
                            {
                                progress.Increment();
                                if (progress.IsAbort())
                                {
                                    throw new ProgressCancelException();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }

                    //Pipe Accessory with -NO- connections
                    if (pipeAccWithoutConns.Count > 0)
                    {
                        // The free-placement helper opens no transaction of its own, so this one
                        // must be active around every call to it.
                        Transaction transPipeNoCons = new Transaction(doc);
                        try
                        {
                            transPipeNoCons.Start("Create Pipe Accessory");
                            foreach (RevitFamilyInstance fa in pipeAccWithoutConns)
                            {
                                // Places the chosen symbol at the centre of the accessory's
                                // bounding box, without connecting it to anything.
                                FamilyInstance pipeAcc = CreatePipeAccessoryWithoutConnetionOutTransaction(doc, fa, mapSetting, familyIdToSymbolsCache, allLevels);
                                if (pipeAcc != null)
                                {
                                    fa.RevitId = pipeAcc.Id.IntegerValue;
                                }
                                if (progress != null)
                                {
                                    progress.Increment();
                                    if (progress.IsAbort())
                                    {
                                        throw new ProgressCancelException();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure or cancellation discards every free-standing accessory
                            // from this pass. Connected accessories from the first pass are
                            // already committed and remain.
                            transPipeNoCons.RollBack();
                            throw ex;
                        }
                        transPipeNoCons.Commit();
                    }
                }

                Dictionary<int, RevitFamilyInstance> specifiedFamilyTypeIdToSprink = null;
                if (revitDoc.MEPFamilyInstances.TryGetValue(EnumRevitCategory.SprinklerParts, out specifiedFamilyTypeIdToSprink))
                {
                    // The sprinkler transaction is started before the try block, so the rollback
                    // below always applies to a started transaction.
                    Transaction transSprinkler = new Transaction(doc);
                    transSprinkler.Start("Create Sprinkler");
                    try
                    {
                        foreach (KeyValuePair<int, RevitFamilyInstance> pair in specifiedFamilyTypeIdToSprink)
                        {
                            RevitFamilyInstance fa = pair.Value;

                            // Receives the level pipe lists gathered during the segment stage.
                            // They decide the orientation of sprinklers that have no created pipe
                            // to attach to.
                            FamilyInstance sprinkler = CreateRevitSprinkler(doc, fa, mapSetting, familyIdToSymbolsCache, allLevels, systemToMEPForSprinkler);
                            if (sprinkler != null)
                            {
                                fa.RevitId = sprinkler.Id.IntegerValue;
                            }

                            if (progress != null)
                            {
                                progress.Increment();
                                if (progress.IsAbort())
                                {
                                    throw new ProgressCancelException();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        transSprinkler.RollBack();
                        throw ex;
                    }
                    transSprinkler.Commit();
                }
            }
        }

        /// <summary>
        /// Pipes and flex pipes take their system type id from PipeSystemTypeMap and their pipe
        /// type id from PipeTypeMap. Ducts and flex ducts look up their type through DuctTypeMap,
        /// keyed first by DuctShape and then by MEPCurveType. A curve is created only when both a
        /// system id and a type id were found. Any exception from RevitMEPCurve.CreateMEPCurve is
        /// swallowed, and null is returned.
        /// </summary>
        private MEPCurve CreateRevitSegment(Autodesk.Revit.DB.Document doc, EnumRevitCategory revitCat, RevitMEPSegment segment, RevitIdMap mapSetting, Dictionary<int, ElementId> intToElementID, SortedList<double, Level> allLevels)
        {
            switch (revitCat)
            {
                case EnumRevitCategory.PipeCurves:
                case EnumRevitCategory.FlexPipeCurves:
                    {
                        // -1 marks a missing mapping. The nested checks below stop creation when
                        // either id is still -1.
                        int pipeSysTypeId = -1;
                        if (mapSetting.PipeSystemTypeMap.ContainsKey(segment.SystemType))
                        {
                            pipeSysTypeId = mapSetting.PipeSystemTypeMap[segment.SystemType];
                        }

                        int pipeTypeId = -1;
                        if (mapSetting.PipeTypeMap.ContainsKey(segment.MEPCurveType))
                        {
                            pipeTypeId = mapSetting.PipeTypeMap[segment.MEPCurveType];
                        }

                        ElementId systemElemId = null;
                        if (pipeSysTypeId != -1)
                        {
                            // Reuses one ElementId per integer id through the cache shared with
                            // the caller.
                            if (!intToElementID.TryGetValue(pipeSysTypeId, out systemElemId))
                            {
                                systemElemId = new ElementId(pipeSysTypeId);
                                intToElementID.Add(pipeSysTypeId, systemElemId);
                            }

                            ElementId typeElemId = null;
                            if (pipeTypeId != -1)
                            {
                                if (!intToElementID.TryGetValue(pipeTypeId, out typeElemId))
                                {
                                    typeElemId = new ElementId(pipeTypeId);
                                    intToElementID.Add(pipeTypeId, typeElemId);
                                }

                                double belowLevelGap = 0;
                                double curLevelGap = 0;
                                Level belowLevel = null;
                                Level curLevel = null;
                                // FindNearestLevel fills belowLevel and curLevel through the ref
                                // parameters. It uses the segment's bounding-box minimum, not its
                                // midpoint.
                                Module1.FindNearestLevel(segment.BoudingBoxMin, allLevels, ref belowLevelGap, ref curLevelGap, ref belowLevel, ref curLevel);
                                Level lvlPWithMaxMulTol;
                                // The current level is preferred, and the level below is used only
                                // when no current level was found.
                                if (curLevel != null)
                                {
                                    lvlPWithMaxMulTol = curLevel;
                                }
                                else
                                {
                                    lvlPWithMaxMulTol = belowLevel;
                                }

                                // Segments of length revitMinTol or less are never sent to Revit,
                                // and the method falls through to return null.
                                if (segment.StartPoint.DistanceTo(segment.EndPoint) > revitMinTol)
                                {
                                    try
                                    {
                                        // If FindNearestLevel found neither level, reading .Id
                                        // throws, and the empty catch below turns that into a null
                                        // result.
                                        MEPCurve pipe = RevitMEPCurve.CreateMEPCurve(doc, segment, systemElemId, typeElemId, lvlPWithMaxMulTol.Id);
                                        return pipe;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        return null;
                    }

                case EnumRevitCategory.DuctCurves:
                case EnumRevitCategory.FlexDuctCurves:
                    {
                        int ductSysTypeId = -1;
                        if (mapSetting.DuctSystemTypeMap.ContainsKey(segment.SystemType))
                        {
                            ductSysTypeId = mapSetting.DuctSystemTypeMap[segment.SystemType];
                        }

                        int ductTypeId = -1;
                        Dictionary<string, int> mepStrToTypeId = null;
                        // Two-step lookup. The outer map is chosen by the segment's DuctShape, and
                        // the inner map by its MEPCurveType. A shape with no entry, or a type
                        // missing from that shape's map, leaves ductTypeId at -1.
                        if (mapSetting.DuctTypeMap.TryGetValue(segment.DuctShape, out mepStrToTypeId)
                            && mepStrToTypeId.ContainsKey(segment.MEPCurveType))
                        {
                            ductTypeId = mepStrToTypeId[segment.MEPCurveType];
                        }

                        ElementId systemElemId = null;
                        if (ductSysTypeId != -1)
                        {
                            if (!intToElementID.TryGetValue(ductSysTypeId, out systemElemId))
                            {
                                systemElemId = new ElementId(ductSysTypeId);
                                intToElementID.Add(ductSysTypeId, systemElemId);
                            }

                            ElementId typeElemId = null;
                            if (ductTypeId != -1)
                            {
                                if (!intToElementID.TryGetValue(ductTypeId, out typeElemId))
                                {
                                    typeElemId = new ElementId(ductTypeId);
                                    intToElementID.Add(ductTypeId, typeElemId);
                                }

                                double belowLevelGap = 0;
                                double curLevelGap = 0;
                                Level belowLevel = null;
                                Level curLevel = null;
                                // Same level choice as for pipes: the current level at the
                                // bounding-box minimum, otherwise the level below.
                                Module1.FindNearestLevel(segment.BoudingBoxMin, allLevels, ref belowLevelGap, ref curLevelGap, ref belowLevel, ref curLevel);
                                Level lvlPWithMaxMulTol;
                                if (curLevel != null)
                                {
                                    lvlPWithMaxMulTol = curLevel;
                                }
                                else
                                {
                                    lvlPWithMaxMulTol = belowLevel;
                                }

                                // The same length test as for pipes keeps near-zero-length ducts
                                // out of Revit.
                                if (segment.StartPoint.DistanceTo(segment.EndPoint) > revitMinTol)
                                {
                                    try
                                    {
                                        MEPCurve duct = RevitMEPCurve.CreateMEPCurve(doc, segment, systemElemId, typeElemId, lvlPWithMaxMulTol.Id);
                                        return duct;
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                        return null;
                    }

                case EnumRevitCategory.CableTray:
                    {
                        int cableTraySysTypeId = -1;
                        if (mapSetting.CableTrayTypeMap.ContainsKey(segment.MEPCurveType))
                        {
                            cableTraySysTypeId = mapSetting.CableTrayTypeMap[segment.MEPCurveType];
                        }
                    }
                    return null;

                case EnumRevitCategory.Conduit:
                    {
                        int conduitTypeId = -1;
                        if (mapSetting.ConduitTypeMap.ContainsKey(segment.MEPCurveType))
                        {
                            conduitTypeId = mapSetting.ConduitTypeMap[segment.MEPCurveType];
                        }
                    }
                    return null;

                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Dispatches on connector count. SizeList and ConnectedElements must both have exactly 1,
        /// 2, 3 or 4 entries, and the two counts must be equal. For example, 3 sizes with 2
        /// connected elements matches no branch, and null is returned. Each helper indexes
        /// ConnectedElements by position, which is why the counts are checked here first.
        /// </summary>
        private FamilyInstance CreateRevitFitting(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa)
        {
            FamilyInstance fittingRevit = null;
            if (fa.SizeList.Count == 1 && fa.ConnectedElements.Count == 1)
            {
                fittingRevit = CreatePipingFittingBy1Conns(doc, fa);
            }
            else if (fa.SizeList.Count == 2 && fa.ConnectedElements.Count == 2)
            {
                fittingRevit = CreatePipingFittingBy2Conns(doc, fa);
            }
            else if (fa.SizeList.Count == 3 && fa.ConnectedElements.Count == 3)
            {
                fittingRevit = CreatePipingFittingBy3Conns(doc, fa);
            }
            else if (fa.SizeList.Count == 4 && fa.ConnectedElements.Count == 4)
            {
                fittingRevit = CreatePipingFittingBy4Conns(doc, fa);
            }
            return fittingRevit;
        }

        /// <summary>
        /// Picks a symbol of the mapped sprinkler family by size and resolves a level from the
        /// bounding-box centre. If the first connected element already has a Revit id, the
        /// sprinkler goes on that pipe's end. Otherwise it is placed free, facing up or down
        /// depending on the nearest level pipe of its IFC system. Any exception during placement
        /// gives null.
        /// </summary>
        private FamilyInstance CreateRevitSprinkler(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa, RevitIdMap mapSetting, Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>> familyIdToSymbolsCache, SortedList<double, Level> allLevels, Dictionary<string, List<RevitMEPSegment>> systemToMEPForSprinkler)
        {
            if (doc != null && fa != null)
            {
                if (fa.RevitCateGroup != EnumRevitCategory.SprinklerParts)
                {
                    return null;
                }
                // Connection order comes from the dictionary's value order, and only conns[0] is
                // used below.
                List<RevitElement> conns = new List<RevitElement>(fa.ConnectedElements.Values);
                int curFamilyTypeId = -1;
                Dictionary<string, int> familyNameToTypeId = null;
                if (mapSetting.FamilyMap.TryGetValue(EnumRevitCategory.SprinklerParts, out familyNameToTypeId))
                {
                    // When the family name is missing, TryGetValue sets curFamilyTypeId to 0, not
                    // -1. That case is rejected by the cache lookup below, unless 0 is itself a
                    // cached family id.
                    familyNameToTypeId.TryGetValue(fa.FamilyName, out curFamilyTypeId);
                }
                // Reached with -1 only when FamilyMap has no SprinklerParts entry at all.
                if (curFamilyTypeId == -1)
                {
                    return null;
                }

                Dictionary<FamilySymbol, List<ConnectorPP>> curFamilyConnectorSizeCache = null;
                if (!familyIdToSymbolsCache.TryGetValue(curFamilyTypeId, out curFamilyConnectorSizeCache))
                {
                    return null;
                }

                FamilySymbol resSym = null;
                // Starts at double.MaxValue, so the first symbol checked always becomes the first
                // candidate.
                double gapRes = double.MaxValue;
                double radiusRevit = 0;
                List<double> revitFamiltConnSizeList = fa.SizeList;

                // The target size is the average of the model's sizes, for example 0.1 and 0.2
                // give 0.15. With no sizes, the Width of the first connected RevitMEPSegment is
                // used instead. The value is compared against connector diameters below.
                if (revitFamiltConnSizeList != null && revitFamiltConnSizeList.Count > 0)
                {
                    foreach (double size in fa.SizeList)
                    {
                        radiusRevit = size + radiusRevit;
                    }
                    radiusRevit = radiusRevit / fa.SizeList.Count;
                }
                else if (conns.Count > 0)
                {
                    foreach (RevitElement first in conns)
                    {
                        if (first.GetType() == typeof(RevitMEPSegment))
                        {
                            radiusRevit = (first as RevitMEPSegment).Width;
                            break;
                        }
                    }
                }

                // For each symbol, the average of its measured connector diameters is compared
                // with the target. A symbol with no connectors averages 0. The strict < keeps the
                // first symbol met on a tie: with target 0.15 and symbol averages 0.1 then 0.2,
                // both gaps are 0.05, and the 0.1 symbol is kept.
                foreach (KeyValuePair<FamilySymbol, List<ConnectorPP>> item in curFamilyConnectorSizeCache)
                {
                    double totalSize = 0;
                    if (item.Value.Count > 0)
                    {
                        foreach (ConnectorPP ps in item.Value)
                        {
                            totalSize = ps.Diameter + totalSize;
                        }
                        totalSize = totalSize / item.Value.Count;
                    }
                    double curGap = totalSize - radiusRevit;

                    if (Math.Abs(curGap) < gapRes)
                    {
                        resSym = item.Key;
                        gapRes = Math.Abs(curGap);
                    }
                }

                FamilyInstance sprinkler = null;
                try
                {
                    // When the family had no symbols, resSym is still null here. The resulting
                    // exception is caught below, and null is returned.
                    if (!resSym.IsActive)
                    {
                        resSym.Activate();
                        // Regenerates after activation, so that the newly active symbol can be
                        // placed in the same transaction.
                        doc.Regenerate();
                    }

                    // The bounding-box centre is the point used for the level search and for
                    // attaching to a pipe end.
                    ObriLia.Point3D testPoint = new ObriLia.Point3D((fa.BoudingBoxMax.X + fa.BoudingBoxMin.X) * 0.5, (fa.BoudingBoxMax.Y + fa.BoudingBoxMin.Y) * 0.5, (fa.BoudingBoxMax.Z + fa.BoudingBoxMin.Z) * 0.5);
                    var point = testPoint;
                    double belowLevelGap = 0;
                    double curLevelGap = 0;
                    Level middlePointLevelF = null;
                    Level middlePointBelowLevel = null;
                    Module1.FindNearestLevel(testPoint, allLevels, ref belowLevelGap, ref curLevelGap, ref middlePointBelowLevel, ref middlePointLevelF);
                    Level useLevel;
                    if (middlePointLevelF != null)
                    {
                        useLevel = middlePointLevelF;
                    }
                    else
                    {
                        useLevel = middlePointBelowLevel;
                    }

                    Level baseLev = useLevel;

                    Level creatLev = useLevel;

                    // A non-negative RevitId means the segment stage created this connected
                    // element. If that element is not a Pipe, the cast yields null, which is then
                    // passed to CreateSprinklerOnEndOfPipe.
                    if (conns.Count != 0 && conns[0].RevitId >= 0)
                    {
                        var end1Pipe = doc.GetElement(new ElementId(conns[0].RevitId)) as Pipe;
                        sprinkler = RevitMEPFamilyInstance.CreateSprinklerOnEndOfPipe(doc, end1Pipe, new XYZ(testPoint.X, testPoint.Y, point.Z), resSym, useLevel);
                    }
                    else
                    {
                        // Defaults to true, the upward case. It becomes false only when the level
                        // pipe of the same system that is nearest in Z lies at or below the
                        // sprinkler centre.
                        bool getClosestZValue = true;
                        // find the mep segment which's z value is the closest to sprinkler's z value
                        if (fa.IFCSystem != null && systemToMEPForSprinkler.ContainsKey(fa.IFCSystem))
                        {
                            // Only pipes whose start Z lies within this starting gap of the centre
                            // are considered. When none qualify, getClosestZValue stays true.
                            double gap = 9.72762645914397;
                            foreach (RevitMEPSegment seg in systemToMEPForSprinkler[fa.IFCSystem])
                            {
                                // Tracks the pipe nearest in Z. For example, with centre Z 10 and
                                // pipes at 12 and 7, the gaps are 2 and 3, so the pipe at 12 wins
                                // and the result is true because 12 > 10.
                                double tempGap = Math.Abs(seg.StartPoint.Z - testPoint.Z);
                                if (tempGap < gap)
                                {
                                    gap = tempGap;
                                    getClosestZValue = (seg.StartPoint.Z > testPoint.Z);
                                }
                            }
                        }

                        // Pipe above: the sprinkler is placed at the top centre of its bounding
                        // box, with the second point 5 units higher along +Z.
                        if (getClosestZValue)
                        {
                            ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                            ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                            double x = (bbMax.X + bbMin.X) * 0.5;
                            double y = (bbMax.Y + bbMin.Y) * 0.5;
                            double zz = bbMax.Z;
                            XYZ boundingMidPoint = new XYZ(x, y, zz);
                            XYZ pinposition = boundingMidPoint;

                            XYZ middlePH = boundingMidPoint + XYZ.BasisZ * 5;
                            sprinkler = RevitMEPFamilyInstance.CreateSprinklerOnFreeEnd(doc, boundingMidPoint, middlePH, boundingMidPoint, resSym, creatLev);
                        }
                        else
                        {
                            // Pipe below: the sprinkler is placed at the bottom centre of its
                            // bounding box, with the second point 5 units lower along -Z.
                            ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                            ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                            double x = (bbMax.X + bbMin.X) * 0.5;
                            double y = (bbMax.Y + bbMin.Y) * 0.5;
                            double zz = bbMin.Z;
                            XYZ boundingMidPoint = new XYZ(x, y, zz);
                            XYZ pinposition = boundingMidPoint;

                            XYZ middlePH = boundingMidPoint - XYZ.BasisZ * 5;
                            sprinkler = RevitMEPFamilyInstance.CreateSprinklerOnFreeEnd(doc, boundingMidPoint, middlePH, boundingMidPoint, resSym, creatLev);
                        }

                    }
                }
                catch (Exception)
                {
                }
                // Null when placement threw or returned nothing. The caller then leaves fa.RevitId
                // unchanged.
                return sprinkler;
            }
            return null;
        }

        /// <summary>
        /// Runs in its own transaction for one accessory. It picks the mapped family symbol nearest
        /// in size and remembers how many connectors that symbol has. A symbol with two or more
        /// connectors is placed between two created curves and reconnected to them. A symbol with
        /// one connector is placed on the end of a single created pipe. Null means the caller
        /// should place the accessory free-standing. Exceptions roll back this accessory's
        /// transaction and propagate.
        /// </summary>
        private FamilyInstance CreatePipeAccessoryWithConnetionInTransaction(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa, RevitIdMap mapSetting, Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>> familyIdToSymbolsCache, SortedList<double, Level> allLevels)
        {
            if (doc != null && fa != null)
            {
                if (fa.RevitCateGroup != EnumRevitCategory.PipeFittingAccess)
                {
                    return null;
                }
                // The bounding-box centre is used for the level search, for picking the nearest
                // curve connectors, and for single-connector placement.
                ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                double x = (bbMax.X + bbMin.X) * 0.5;
                double y = (bbMax.Y + bbMin.Y) * 0.5;
                double zz = (bbMax.Z + bbMin.Z) * 0.5;
                ObriLia.Point3D boundingMid = new ObriLia.Point3D(x, y, zz);

                List<RevitElement> conns = new List<RevitElement>(fa.ConnectedElements.Values);
                // Unconnected accessories return null at once and are placed later by the
                // free-standing pass.
                if (conns.Count == 0)
                {
                    return null;
                }

                int curFaFaTypeIdRevit = -1;
                Dictionary<string, int> familyNameToTypeId = null;
                if (mapSetting.FamilyMap.TryGetValue(EnumRevitCategory.PipeFittingAccess, out familyNameToTypeId))
                {
                    // A missing family name leaves curFaFaTypeIdRevit at 0, TryGetValue's default,
                    // rather than -1. That case usually fails the cache lookup that follows.
                    familyNameToTypeId.TryGetValue(fa.FamilyName, out curFaFaTypeIdRevit);
                }
                if (curFaFaTypeIdRevit == -1)
                {
                    return null;
                }

                Dictionary<FamilySymbol, List<ConnectorPP>> curFamilyConnectorSizeCache = null;
                if (!familyIdToSymbolsCache.TryGetValue(curFaFaTypeIdRevit, out curFamilyConnectorSizeCache))
                {
                    return null;
                }

                FamilySymbol resultSymbol = null;
                // The chosen symbol's connector count decides which placement branch runs inside
                // the transaction.
                int resultConnCount = 0;
                double gapResult = double.MaxValue;

                double radiusRevit = 0;
                List<double> revitFamiltConnSizeList = fa.SizeList;

                // Same size target as for sprinklers: the average of SizeList, otherwise the Width
                // of the first connected segment.
                if (revitFamiltConnSizeList != null && revitFamiltConnSizeList.Count > 0)
                {
                    foreach (double size in fa.SizeList)
                    {
                        radiusRevit = size + radiusRevit;
                    }
                    radiusRevit = radiusRevit / fa.SizeList.Count;
                }
                else if (conns.Count > 0)
                {
                    foreach (RevitElement first in conns)
                    {
                        if (first.GetType() == typeof(RevitMEPSegment))
                        {
                            radiusRevit = (first as RevitMEPSegment).Width;
                            break;
                        }
                    }
                }

                // Closest average connector diameter wins, and the first symbol is kept on ties.
                // resultConnCount is updated together with the symbol, so it always describes the
                // chosen one.
                foreach (KeyValuePair<FamilySymbol, List<ConnectorPP>> item in curFamilyConnectorSizeCache)
                {
                    double totalSize = 0;
                    if (item.Value.Count > 0)
                    {
                        foreach (ConnectorPP ps in item.Value)
                        {
                            totalSize = ps.Diameter + totalSize;
                        }
                        totalSize = totalSize / item.Value.Count;
                    }
                    double curGap = totalSize - radiusRevit;

                    if (Math.Abs(curGap) < gapResult)
                    {
                        resultSymbol = item.Key;
                        gapResult = Math.Abs(curGap);
                        resultConnCount = item.Value.Count;
                    }
                }
                FamilyInstance faInstance = null;
                double belowLevelGap = 0;
                double curLevelGap = 0;
                Level middlePointCurLevel = null;
                Level middlePointBelowLevel = null;
                ObriLia.Point3D middlePoint = boundingMid;
                Module1.FindNearestLevel(middlePoint, allLevels, ref belowLevelGap, ref curLevelGap, ref middlePointBelowLevel, ref middlePointCurLevel);
                Level useLevel;
                if (middlePointCurLevel != null)
                {
                    useLevel = middlePointCurLevel;
                }
                else
                {
                    useLevel = middlePointBelowLevel;
                }

                // Started before the try block. When neither branch matches, the transaction still
                // commits, holding at most the symbol activation, and null is returned so the
                // free-standing pass handles the accessory.
                Transaction createFamilyInstTrans = new Transaction(doc);
                createFamilyInstTrans.Start("Create Accessory");
                try
                {
                    if (!resultSymbol.IsActive)
                    {
                        resultSymbol.Activate();
                        doc.Regenerate();
                    }
                    if (resultConnCount >= 2)
                    {
                        // Requires exactly two connected elements, both with a positive RevitId.
                        // Any other case creates nothing here, and the accessory falls to the
                        // free-standing pass.
                        if (conns.Count == 2 && conns[0].RevitId > 0 && conns[1].RevitId > 0)
                        {
                            Autodesk.Revit.DB.Element pipeR1 = doc.GetElement(new ElementId(conns[0].RevitId));
                            Autodesk.Revit.DB.Element pipeR2 = doc.GetElement(new ElementId(conns[1].RevitId));
                            if (pipeR1 != null && pipeR2 != null)
                            {
                                // The connector nearest the accessory centre is taken on each
                                // curve, which selects the curve end facing the accessory.
                                Connector pipeR1Connctor = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(pipeR1), boundingMid);
                                Connector pipeR2Connctor = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(pipeR2), boundingMid);

                                // Origins, curve directions and connector ids are captured before
                                // placement. CheckAndRestoreMEPCurveLen later compares each curve
                                // against this saved state.
                                XYZ pipeR1ConnctorOrig = pipeR1Connctor.Origin;
                                XYZ pipeR2ConnctorOrig = pipeR2Connctor.Origin;
                                XYZ connector1Dir = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipeR1, pipeR1Connctor);
                                XYZ connector2Dir = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipeR2, pipeR2Connctor);
                                int pipeTryCreatePlace1ConnId = pipeR1Connctor.Id;
                                int pipeTryCreatePlace2ConnId = pipeR2Connctor.Id;
                                // Places the symbol between the two connectors without connecting
                                // it. Connection happens only after the orientation fix below.
                                faInstance = RevitMEPFamilyInstance.CreateComponentProductWithoutConnection(doc, resultSymbol, useLevel, pipeR1Connctor, pipeR2Connctor);
                                if (faInstance != null)
                                {
                                    // Each result reports whether that curve can be connected. The
                                    // results choose which connectors are passed to
                                    // ConnectComponentProduct.
                                    bool curMEPCurveRealConnectCreat = RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipeR1,
                                        pipeTryCreatePlace1ConnId, pipeR1ConnctorOrig, connector1Dir);
                                    bool otherMEPCurveRealConnectCreat = RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipeR2,
                                        pipeTryCreatePlace2ConnId, pipeR2ConnctorOrig, connector2Dir);

                                    ////////ELBOW ROTATION/////////////////////////////
                                    XYZ handDirection;
                                    // Builds the instance's effective hand and facing directions
                                    // by negating each orientation that is flipped.
                                    if (faInstance.HandFlipped)
                                    {
                                        handDirection = (faInstance.HandOrientation).Negate();
                                    }
                                    else
                                    {
                                        handDirection = faInstance.HandOrientation;
                                    }

                                    XYZ faceDirection;
                                    if (faInstance.FacingFlipped)
                                    {
                                        faceDirection = (faInstance.FacingOrientation).Negate();
                                    }
                                    else
                                    {
                                        faceDirection = faInstance.FacingOrientation;
                                    }

                                    // The cross product of hand and facing is compared with +Z.
                                    // When they are more than π/2 apart, the instance is rotated
                                    // by π about a line through its location along the hand
                                    // direction. For example, hand (1,0,0) with facing (0,-1,0)
                                    // gives (0,0,-1), which is π away from +Z, so the instance is
                                    // rotated.
                                    if (handDirection.CrossProduct(faceDirection).AngleTo(XYZ.BasisZ) > Math.PI / 2)
                                    {
                                        Line rotateAx = Line.CreateUnbound(((faInstance.Location) as LocationPoint).Point, handDirection);
                                        ElementTransformUtils.RotateElement(faInstance.Document, faInstance.Id, rotateAx, Math.PI);
                                    }
                                    // Connects to both curves, only the first, or only the second,
                                    // according to the restore results. When both are false, the
                                    // accessory is left unconnected.
                                    if (curMEPCurveRealConnectCreat)
                                    {
                                        if (otherMEPCurveRealConnectCreat)
                                        {
                                            RevitMEPFamilyInstance.ConnectComponentProduct(faInstance, pipeR1Connctor, pipeR2Connctor);
                                        }
                                        else
                                        {
                                            RevitMEPFamilyInstance.ConnectComponentProduct(faInstance, pipeR1Connctor, null);
                                        }
                                    }
                                    else
                                    {
                                        if (otherMEPCurveRealConnectCreat)
                                        {
                                            RevitMEPFamilyInstance.ConnectComponentProduct(faInstance, pipeR2Connctor, null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (resultConnCount == 1 && conns.Count == 1 && conns[0].RevitId > 0)
                    {
                        var end1Pipe = doc.GetElement(new ElementId(conns[0].RevitId)) as Pipe;
                        faInstance = RevitMEPFamilyInstance.CreateSingleConnectorComponent(doc, end1Pipe, new XYZ(middlePoint.X, middlePoint.Y, middlePoint.Z), resultSymbol, useLevel);
                    }
                }
                catch (Exception ex)
                {
                    // Undoes this accessory only, then rethrows, which ends the whole accessory
                    // stage in the caller.
                    createFamilyInstTrans.RollBack();
                    throw ex;
                }
                createFamilyInstTrans.Commit();
                return faInstance;
            }
            return null;
        }

        /// <summary>
        /// Chooses a symbol exactly as the connected variant does, ignoring connector count, and
        /// places it free at the bounding-box centre on the resolved level. It opens no
        /// transaction, so the caller must hold one open. An exception, including one caused by an
        /// empty symbol list, is rethrown and rolls back the caller's whole free-standing pass.
        /// </summary>
        private FamilyInstance CreatePipeAccessoryWithoutConnetionOutTransaction(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa, RevitIdMap mapSetting, Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>> familyIdToSymbolsCache, SortedList<double, Level> allLevels)
        {
            if (doc != null && fa != null)
            {
                if (fa.RevitCateGroup != EnumRevitCategory.PipeFittingAccess)
                {
                    return null;
                }
                ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                double x = (bbMax.X + bbMin.X) * 0.5;
                double y = (bbMax.Y + bbMin.Y) * 0.5;
                double zz = (bbMax.Z + bbMin.Z) * 0.5;
                ObriLia.Point3D boundingMid = new ObriLia.Point3D(x, y, zz);

                // Connections are read only to fall back on a segment width when the model has no
                // sizes. They are never connected in Revit here.
                List<RevitElement> conns = new List<RevitElement>(fa.ConnectedElements.Values);
                int curFaFaTypeIdRevit = -1;
                Dictionary<string, int> faNameToFamilyTypeId = null;
                if (mapSetting.FamilyMap.TryGetValue(EnumRevitCategory.PipeFittingAccess, out faNameToFamilyTypeId))
                {
                    // As in the other helpers, a missing name yields 0 rather than -1 and is
                    // rejected by the cache lookup.
                    faNameToFamilyTypeId.TryGetValue(fa.FamilyName, out curFaFaTypeIdRevit);
                }
                if (curFaFaTypeIdRevit == -1)
                {
                    return null;
                }

                Dictionary<FamilySymbol, List<ConnectorPP>> curFamilyConnectorSizeCache = null;
                if (!familyIdToSymbolsCache.TryGetValue(curFaFaTypeIdRevit, out curFamilyConnectorSizeCache))
                {
                    return null;
                }

                FamilySymbol resultFamiSymbol = null;
                double gapResult = double.MaxValue;
                double radiusRevit = 0;
                List<double> revitFamiltConnSizeList = fa.SizeList;

                if (revitFamiltConnSizeList != null && revitFamiltConnSizeList.Count > 0)
                {
                    foreach (double size in fa.SizeList)
                    {
                        radiusRevit = size + radiusRevit;
                    }
                    radiusRevit = radiusRevit / fa.SizeList.Count;
                }
                else if (conns.Count > 0)
                {
                    foreach (RevitElement first in conns)
                    {
                        if (first.GetType() == typeof(RevitMEPSegment))
                        {
                            radiusRevit = (first as RevitMEPSegment).Width;
                            break;
                        }
                    }
                }

                foreach (KeyValuePair<FamilySymbol, List<ConnectorPP>> item in curFamilyConnectorSizeCache)
                {
                    double totalSize = 0;
                    if (item.Value.Count > 0)
                    {
                        foreach (ConnectorPP ps in item.Value)
                        {
                            totalSize = ps.Diameter + totalSize;
                        }
                        totalSize = totalSize / item.Value.Count;
                    }
                    double curGap = totalSize - radiusRevit;

                    // Keeps the first symbol whose average connector diameter is closest to the
                    // target size.
                    if (Math.Abs(curGap) < gapResult)
                    {
                        resultFamiSymbol = item.Key;
                        gapResult = Math.Abs(curGap);
                    }
                }
                double belowLevelGap = 0;
                double curLevelGap = 0;
                Level middlePointfCurLevel = null;
                Level middlePointfPreLevel = null;
                ObriLia.Point3D middlePoint = boundingMid;
                // Level choice is the same as in the other helpers: the current level at the
                // centre, otherwise the level below.
                Module1.FindNearestLevel(middlePoint, allLevels, ref belowLevelGap, ref curLevelGap, ref middlePointfPreLevel, ref middlePointfCurLevel);
                Level useLevel;
                if (middlePointfCurLevel != null)
                {
                    useLevel = middlePointfCurLevel;
                }
                else
                {
                    useLevel = middlePointfPreLevel;
                }
                FamilyInstance faInstance = null;
                try
                {
                    if (!resultFamiSymbol.IsActive)
                    {
                        resultFamiSymbol.Activate();
                        doc.Regenerate();
                    }
                    XYZ component = new XYZ(middlePoint.X, middlePoint.Y, middlePoint.Z);
                    // The new instance is not connected to any curve.
                    faInstance = RevitMEPFamilyInstance.CreateComponentProductFree(doc, resultFamiSymbol, useLevel, component);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                return faInstance;
            }
            return null;
        }

        /// <summary>
        ///     read FamilySymbol to connectors map from Revit
        /// </summary>
        private void GetAndActiveSymbolsInTransaction(Autodesk.Revit.DB.Document doc, HashSet<int> familyIds,
            Dictionary<int, Dictionary<FamilySymbol, List<ConnectorPP>>> familyIdToSymbolsCache)
        {
            // Uses two transactions. The first activates every symbol of each requested family and
            // commits, so activation persists. The second places a temporary instance of each
            // symbol, records its connectors into the cache lists, and is then rolled back. That
            // removes every temporary instance while the in-memory connector lists stay filled.
            Transaction activeFamilySymbolsTransaction = new Transaction(doc);
            if (activeFamilySymbolsTransaction.Start("Get Symbol Size") == TransactionStatus.Started)
            {
                foreach (int familyId in familyIds)
                {
                    // Every symbol gets an empty connector list here, and the second transaction
                    // fills the lists.
                    Dictionary<FamilySymbol, List<ConnectorPP>> symbolToConnector = new Dictionary<FamilySymbol, List<ConnectorPP>>();
                    foreach (ElementId element in (doc.GetElement(new ElementId(familyId)) as Family).GetFamilySymbolIds())
                    {
                        FamilySymbol curFamilySym = doc.GetElement(element) as FamilySymbol;
                        if (!curFamilySym.IsActive)
                        {
                            curFamilySym.Activate();
                        }
                        symbolToConnector.Add(curFamilySym, new List<ConnectorPP>());
                    }

                    // An id already cached keeps its earlier symbol map, and the map built in this
                    // loop is dropped.
                    if (!familyIdToSymbolsCache.ContainsKey(familyId))
                    {
                        familyIdToSymbolsCache.Add(familyId, symbolToConnector);
                    }
                }
            }
            activeFamilySymbolsTransaction.Commit();

            Transaction familySymboAddConnecttionInfoToTransaction = new Transaction(doc);
            try
            {
                // Reads connector data from placed instances because sizes are taken from the
                // connectors Revit reports for a real instance of each symbol.
                if (familySymboAddConnecttionInfoToTransaction.Start("Get Symbol Size") == TransactionStatus.Started)
                {
                    foreach (int faId in familyIds)
                    {
                        foreach (KeyValuePair<FamilySymbol, List<ConnectorPP>> pair in familyIdToSymbolsCache[faId])
                        {
                            try
                            {
                            // Each symbol is placed at (0,0,-200) as a non-structural instance,
                            // only long enough to read its connectors.
                            FamilyInstance fs = doc.Create.NewFamilyInstance(new XYZ(0, 0, -200), pair.Key, StructuralType.NonStructural);
                            if (fs != null)
                            {
                                ConnectorSet connSet = RevAPIUtils.GetConnectorSet(fs);
                                if (connSet != null)
                                {
                                    foreach (Connector conn in connSet)
                                    {
                                        // Only End, Curve and Physical connectors are recorded.
                                        // Every other connector type is skipped and does not count
                                        // toward the size average.
                                        if (conn.ConnectorType != ConnectorType.End
                                            && conn.ConnectorType != ConnectorType.Curve
                                            && conn.ConnectorType != ConnectorType.Physical)
                                        {
                                            //Ignore other properties , invalid properties
                                            continue;
                                        }
                                        ConnectorPP connRes = new ConnectorPP();
                                        connRes.ConnectShape = conn.Shape;
                                        connRes.Origin = conn.Origin;
                                        // Round connectors store Diameter as twice the radius, for
                                        // example radius 0.05 gives 0.1. Other shapes store only
                                        // Width and Height and leave Diameter unset.
                                        if (conn.Shape == ConnectorProfileType.Round)
                                        {
                                            connRes.Diameter = conn.Radius * 2;
                                        }
                                        else
                                        {
                                            connRes.Width = conn.Width;
                                            connRes.Height = conn.Height;
                                        }
                                        pair.Value.Add(connRes);
                                    }
                                }
                            }
                            // Placement and deletion sit in the per-symbol try block. A symbol
                            // that fails is skipped, and its list keeps whatever was added before
                            // the failure.
                            doc.Delete(fs.Id);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _ = ex.Message;
            }

            // Rolls back every temporary instance and deletion. The symbol activations survive
            // because the first transaction already committed them.
            familySymboAddConnecttionInfoToTransaction.RollBack();
        }

        /// <summary>
        /// Needs all four connected elements to have Revit ids. It takes each element's connector
        /// nearest the fitting centre and picks two of the first three connectors as the straight
        /// run. It then calls NewCrossFitting with the fourth connector always last. After creation
        /// it runs the curve length check on all four curves and adds insulation to new fittings. A
        /// Revit exception is swallowed and gives null.
        /// </summary>
        private FamilyInstance CreatePipingFittingBy4Conns(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa)
        {
            FamilyInstance fittingToCreate = null;
            List<RevitElement> conns = new List<RevitElement>(fa.ConnectedElements.Values);
            List<Autodesk.Revit.DB.Element> systemElems = new List<Autodesk.Revit.DB.Element>();
            // The caller guaranteed exactly four connections, so indexes 0 to 3 exist. A negative
            // RevitId means that curve was never created, so no cross is attempted.
            if (conns[0].RevitId >= 0 && conns[1].RevitId >= 0 && conns[2].RevitId >= 0 && conns[3].RevitId >= 0)
            {
                ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                double x = (bbMax.X + bbMin.X) * 0.5;
                double y = (bbMax.Y + bbMin.Y) * 0.5;
                double z = (bbMax.Z + bbMin.Z) * 0.5;
                ObriLia.Point3D fittingBoudingMid = new ObriLia.Point3D(x, y, z);

                ////size1
                Autodesk.Revit.DB.Element eleD41 = doc.GetElement(new ElementId(conns[0].RevitId));
                Connector connector1Select4 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD41), fittingBoudingMid);
                // systemElems collects the original curves. They are the insulation sources and
                // are excluded from the insulation targets afterwards.
                systemElems.Add(eleD41);

                ////size2
                Autodesk.Revit.DB.Element eleD42 = doc.GetElement(new ElementId(conns[1].RevitId));
                Connector connector2Select4 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD42), fittingBoudingMid);
                systemElems.Add(eleD42);

                ////size3
                Autodesk.Revit.DB.Element eleD43 = doc.GetElement(new ElementId(conns[2].RevitId));
                Connector connector3Select4 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD43), fittingBoudingMid);
                systemElems.Add(eleD43);

                ////size4
                Autodesk.Revit.DB.Element eleD44 = doc.GetElement(new ElementId(conns[3].RevitId));
                Connector connector4Select4 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD44), fittingBoudingMid);
                systemElems.Add(eleD44);

                if (connector1Select4 != null && connector2Select4 != null && connector3Select4 != null && connector4Select4 != null)
                {
                    try
                    {
                        Connector btn1Pipe4;
                        Connector btn2Pipe4;
                        Connector btn3Pipe4;
                        Autodesk.Revit.DB.Element pipe111;
                        Autodesk.Revit.DB.Element pipe222;
                        Autodesk.Revit.DB.Element pipe333;

                        // Directions here come from each connector's CoordinateSystem.BasisZ,
                        // while the other fitting helpers use RevAPIUtils.ConnectorDirection.
                        XYZ direction1 = connector1Select4.CoordinateSystem.BasisZ;
                        XYZ direction2 = connector2Select4.CoordinateSystem.BasisZ;
                        XYZ direction3 = connector3Select4.CoordinateSystem.BasisZ;

                        // Two directions closer than π/4 are treated as the straight run and
                        // become the first two cross arguments. Connectors 1 and 2 are tested
                        // first, then 1 and 3. Otherwise 2 and 3 are used without any test, with
                        // connector 1 moved to third.
                        if (Module1.AngleBetweenDirections(direction1, direction2) < Math.PI / 4)
                        {
                            btn1Pipe4 = connector1Select4;
                            btn2Pipe4 = connector2Select4;
                            btn3Pipe4 = connector3Select4;
                            pipe111 = eleD41;
                            pipe222 = eleD42;
                            pipe333 = eleD43;
                        }
                        else if (Module1.AngleBetweenDirections(direction1, direction3) < Math.PI / 4)
                        {
                            btn1Pipe4 = connector1Select4;
                            btn2Pipe4 = connector3Select4;
                            btn3Pipe4 = connector2Select4;
                            pipe111 = eleD41;
                            pipe222 = eleD43;
                            pipe333 = eleD42;
                        }
                        else
                        {
                            btn1Pipe4 = connector2Select4;
                            btn2Pipe4 = connector3Select4;
                            btn3Pipe4 = connector1Select4;
                            pipe111 = eleD42;
                            pipe222 = eleD43;
                            pipe333 = eleD41;
                        }

                        // Origins, directions and connector ids are saved before NewCrossFitting,
                        // so that CheckAndRestoreMEPCurveLen can compare each curve with its state
                        // before the fitting was made.
                        XYZ connectorOrig1Pipe4 = btn1Pipe4.Origin;
                        XYZ connectorOrig2Pipe4 = btn2Pipe4.Origin;
                        XYZ connectorOrig3Pipe4 = btn3Pipe4.Origin;
                        XYZ connectorOrig4Pipe4 = connector4Select4.Origin;

                        XYZ connecter1Dir4Select4 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipe111, btn1Pipe4);
                        XYZ connecter2Dir4Select4 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipe222, btn2Pipe4);
                        XYZ connecter3Dir4Select4 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipe333, btn3Pipe4);
                        XYZ connecter4Dir4Select4 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(eleD44, connector4Select4);

                        int pipeTryCreatePlace1ConnId = btn1Pipe4.Id;
                        int pipeTryCreatePlace2ConnId = btn2Pipe4.Id;
                        int pipeTryCreatePlace3ConnId = btn3Pipe4.Id;
                        int pipeTryCreatePlace4ConnId = connector4Select4.Id;

                        fittingToCreate = doc.Create.NewCrossFitting(btn1Pipe4, btn2Pipe4, btn3Pipe4, connector4Select4);
                        if (fittingToCreate != null)
                        {
                            // Runs the same length check and restore on all four curves, including
                            // the fourth, whose connector is never reordered.
                            RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe111, pipeTryCreatePlace1ConnId, connectorOrig1Pipe4, connecter1Dir4Select4);
                            RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe222, pipeTryCreatePlace2ConnId, connectorOrig2Pipe4, connecter2Dir4Select4);
                            RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe333, pipeTryCreatePlace3ConnId, connectorOrig3Pipe4, connecter3Dir4Select4);
                            RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(eleD44, pipeTryCreatePlace4ConnId, connectorOrig4Pipe4, connecter4Dir4Select4);
                        }
                    }
                    catch (Exception ex)
                    {
                        _ = ex.Message;
                    }
                }
            }

            // Gathers the elements connected to the new fitting, plus the fitting itself. Every
            // FamilyInstance among them that is not one of the original curves is sent to
            // AddInsulationForFitting, with those curves as the insulation source.
            if (fittingToCreate != null)
            {
                Dictionary<int, Autodesk.Revit.DB.Element> connectedsystemElems = RevAPIUtils.GetConnectedElements(fittingToCreate);
                if (connectedsystemElems == null)
                {
                    connectedsystemElems = new Dictionary<int, Autodesk.Revit.DB.Element>();
                }
                if (!connectedsystemElems.ContainsKey(fittingToCreate.Id.IntegerValue))
                {
                    connectedsystemElems.Add(fittingToCreate.Id.IntegerValue, fittingToCreate);
                }

                foreach (KeyValuePair<int, Autodesk.Revit.DB.Element> elemP in connectedsystemElems)
                {
                    if (!systemElems.Contains(elemP.Value))
                    {
                        FamilyInstance fitting = elemP.Value as FamilyInstance;
                        if (fitting != null)
                        {
                            AddInsulationForFitting(doc, fitting, systemElems);
                        }
                    }
                }
            }

            return fittingToCreate;
        }

        /// <summary>
        /// Needs three connected elements with Revit ids. Two connectors whose directions nearly
        /// match form the run. If none match, null is returned before any fitting or insulation is
        /// made. NewTeeFitting is tried only when the branch is close to a right angle to the run.
        /// Otherwise, or when that call fails, a lateral tee is created instead. The curve length
        /// check and insulation then run as in the other fitting helpers.
        /// </summary>
        private FamilyInstance CreatePipingFittingBy3Conns(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa)
        {
            FamilyInstance fittingToCreate = null;

            List<RevitElement> conns = new List<RevitElement>(fa.ConnectedElements.Values);
            List<Autodesk.Revit.DB.Element> systemElems = new List<Autodesk.Revit.DB.Element>();
            if (conns[0].RevitId >= 0 && conns[1].RevitId >= 0 && conns[2].RevitId >= 0)
            {
                ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                double x = (bbMax.X + bbMin.X) * 0.5;
                double y = (bbMax.Y + bbMin.Y) * 0.5;
                double z = (bbMax.Z + bbMin.Z) * 0.5;
                ObriLia.Point3D fittingBoudingMid = new ObriLia.Point3D(x, y, z);

                ////size1
                Autodesk.Revit.DB.Element eleD31 = doc.GetElement(new ElementId(conns[0].RevitId));
                Connector connector1Select3 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD31), fittingBoudingMid);
                systemElems.Add(eleD31);

                ////size2
                Autodesk.Revit.DB.Element eleD32 = doc.GetElement(new ElementId(conns[1].RevitId));
                Connector connector2Select3 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD32), fittingBoudingMid);
                systemElems.Add(eleD32);

                ////size3
                Autodesk.Revit.DB.Element eleD33 = doc.GetElement(new ElementId(conns[2].RevitId));
                Connector connector3Select3 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD33), fittingBoudingMid);
                systemElems.Add(eleD33);

                if (connector1Select3 != null && connector2Select3 != null && connector3Select3 != null)
                {
                    Connector btn1Pipe3;
                    Connector btn2Pipe3;
                    Connector btn3Pipe3;
                    Autodesk.Revit.DB.Element pipe111;
                    Autodesk.Revit.DB.Element pipe222;
                    Autodesk.Revit.DB.Element pipe333;
                    try
                    {
                        {
                            // Direction comes from RevAPIUtils.ConnectorDirection, the same
                            // function used to measure the branch angle below.
                            XYZ direction1 = RevAPIUtils.ConnectorDirection(connector1Select3);
                            XYZ direction2 = RevAPIUtils.ConnectorDirection(connector2Select3);
                            XYZ direction3 = RevAPIUtils.ConnectorDirection(connector3Select3);

                            // The pairs are tested in order 1-2, 1-3, 2-3, and the first pair
                            // under tyeAngleThresholdMaxCs3 becomes the run. The remaining
                            // connector becomes the branch, btn3Pipe3.
                            if (Module1.AngleBetweenDirections(direction1, direction2) < tyeAngleThresholdMaxCs3)
                            {
                                btn1Pipe3 = connector1Select3;
                                btn2Pipe3 = connector2Select3;
                                btn3Pipe3 = connector3Select3;
                                pipe111 = eleD31;
                                pipe222 = eleD32;
                                pipe333 = eleD33;
                            }
                            else if (Module1.AngleBetweenDirections(direction1, direction3) < tyeAngleThresholdMaxCs3)
                            {
                                btn1Pipe3 = connector1Select3;
                                btn2Pipe3 = connector3Select3;
                                btn3Pipe3 = connector2Select3;
                                pipe111 = eleD31;
                                pipe222 = eleD33;
                                pipe333 = eleD32;
                            }
                            else if (Module1.AngleBetweenDirections(direction2, direction3) < tyeAngleThresholdMaxCs3)
                            {
                                btn1Pipe3 = connector2Select3;
                                btn2Pipe3 = connector3Select3;
                                btn3Pipe3 = connector1Select3;
                                pipe111 = eleD32;
                                pipe222 = eleD33;
                                pipe333 = eleD31;
                            }
                            else
                            {
                                // No connector pair is straight enough to form a run, so neither a
                                // tee nor a lateral tee is attempted.
                                return fittingToCreate;
                            }
                        }
                        XYZ connectorOrig1Pipe3 = btn1Pipe3.Origin;
                        XYZ connectorOrig2Pipe3 = btn2Pipe3.Origin;
                        XYZ connectorOrig3Pipe3 = btn3Pipe3.Origin;

                        XYZ connecter1Dir3Select3 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipe111, btn1Pipe3);
                        XYZ connecter2Dir3Select3 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipe222, btn2Pipe3);
                        XYZ connecter3Dir3Select3 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipe333, btn3Pipe3);

                        int pipeTryCreatePlace1ConnId = btn1Pipe3.Id;
                        int pipeTryCreatePlace2ConnId = btn2Pipe3.Id;
                        int pipeTryCreatePlace3ConnId = btn3Pipe3.Id;

                        // Angle between the first run connector and the branch connector.
                        var dir12 = Module1.AngleBetweenDirections(RevAPIUtils.ConnectorDirection(btn1Pipe3), RevAPIUtils.ConnectorDirection(btn3Pipe3));
                        // The value must be within tyeAngleThresholdMaxCs3 of π/2. For example,
                        // 1.55 rad differs from π/2 by about 0.021, which is inside the margin, so
                        // NewTeeFitting is tried. 1.2 rad differs by about 0.37, which is outside,
                        // so the lateral tee path runs.
                        if (Math.Abs(dir12 - Math.PI / 2) < tyeAngleThresholdMaxCs3)
                        {
                            try
                            {
                                fittingToCreate = doc.Create.NewTeeFitting(btn1Pipe3, btn2Pipe3, btn3Pipe3);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Also reached when NewTeeFitting threw, because the empty catch leaves
                        // fittingToCreate null.
                        if (fittingToCreate == null)
                        {
                            // The lateral tee is placed on the level of the first connected
                            // element in model order, not on the level of the run's first curve.
                            Level eachLevel = doc.GetElement(eleD31.LevelId) as Level;
                            fittingToCreate = RevitMEPFamilyInstance.CreateLateralTee(doc, eachLevel, btn1Pipe3, btn2Pipe3, btn3Pipe3);
                            if (fittingToCreate != null)
                            {
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe111, pipeTryCreatePlace1ConnId, connectorOrig1Pipe3, connecter1Dir3Select3);
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe222, pipeTryCreatePlace2ConnId, connectorOrig2Pipe3, connecter2Dir3Select3);
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe333, pipeTryCreatePlace3ConnId, connectorOrig3Pipe3, connecter3Dir3Select3);
                            }
                        }
                        else
                        {
                            RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe111, pipeTryCreatePlace1ConnId, connectorOrig1Pipe3, connecter1Dir3Select3);
                            RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe222, pipeTryCreatePlace2ConnId, connectorOrig2Pipe3, connecter2Dir3Select3);
                            RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipe333, pipeTryCreatePlace3ConnId, connectorOrig3Pipe3, connecter3Dir3Select3);
                        }
                    }
                    catch (Exception ex)
                    {
                        _ = ex.Message;
                    }
                }
            }

            if (fittingToCreate != null)
            {
                Dictionary<int, Autodesk.Revit.DB.Element> connectedsystemElems = RevAPIUtils.GetConnectedElements(fittingToCreate);
                if (connectedsystemElems == null)
                {
                    connectedsystemElems = new Dictionary<int, Autodesk.Revit.DB.Element>();
                }
                if (!connectedsystemElems.ContainsKey(fittingToCreate.Id.IntegerValue))
                {
                    connectedsystemElems.Add(fittingToCreate.Id.IntegerValue, fittingToCreate);
                }

                foreach (KeyValuePair<int, Autodesk.Revit.DB.Element> elemP in connectedsystemElems)
                {
                    if (!systemElems.Contains(elemP.Value))
                    {
                        FamilyInstance fitting = elemP.Value as FamilyInstance;
                        if (fitting != null)
                        {
                            AddInsulationForFitting(doc, fitting, systemElems);
                        }
                    }
                }
            }

            return fittingToCreate;
        }

        /// <summary>
        /// Needs both connected elements to have Revit ids. The connector nearest the fitting
        /// centre on each curve is used. The angle between their directions chooses an elbow or a
        /// transition, and Revit exceptions give null. After creation, the curve length check runs,
        /// and insulation is added to new fittings.
        /// </summary>
        private FamilyInstance CreatePipingFittingBy2Conns(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa)
        {
            FamilyInstance fittingToCreate = null;
            List<RevitElement> conns = new List<RevitElement>(fa.ConnectedElements.Values);
            List<Autodesk.Revit.DB.Element> systemElems = new List<Autodesk.Revit.DB.Element>();
            if (conns[0].RevitId >= 0 && conns[1].RevitId >= 0)
            {
                ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                double x = (bbMax.X + bbMin.X) * 0.5;
                double y = (bbMax.Y + bbMin.Y) * 0.5;
                double z = (bbMax.Z + bbMin.Z) * 0.5;
                ObriLia.Point3D fittingBoudingMid = new ObriLia.Point3D(x, y, z);

                Autodesk.Revit.DB.Element eleD21 = doc.GetElement(new ElementId(conns[0].RevitId));
                Connector connector1Select2 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD21), fittingBoudingMid);
                // A connector that is not found gives no direction; the null checks below then
                // create no fitting.
                XYZ con1Dr = connector1Select2 != null ? RevAPIUtils.ConnectorDirection(connector1Select2) : null;
                systemElems.Add(eleD21);

                Autodesk.Revit.DB.Element eleD22 = doc.GetElement(new ElementId(conns[1].RevitId));
                Connector connector2Select2 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(eleD22), fittingBoudingMid);
                XYZ con2Dr = connector2Select2 != null ? RevAPIUtils.ConnectorDirection(connector2Select2) : null;
                systemElems.Add(eleD22);

                // When either connector is missing, the angle is 0, which leads to the transition
                // branch. That branch also needs both connectors, so nothing is created.
                double ang12 = (con1Dr != null && con2Dr != null) ? con1Dr.AngleTo(con2Dr) : 0;
                // An elbow is made when the angle lies between tyeAngleThreshold and π minus it.
                // For example, 1.5708 gives an elbow. 0.05 gives a transition, and so does 3.1,
                // since π minus 3.1 is about 0.042, below the threshold.
                if (ang12 >= tyeAngleThreshold && ang12 <= Math.PI - tyeAngleThreshold)
                {
                    //create angel fitting
                    if (connector1Select2 != null && connector2Select2 != null)
                    {
                        try
                        {
                            XYZ connectorOrig1Pipe2 = connector1Select2.Origin;
                            XYZ connectorOrig2Pipe2 = connector2Select2.Origin;
                            XYZ connecter1Dir2Select2 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(eleD21, connector1Select2);
                            XYZ connecter2Dir2Select2 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(eleD22, connector2Select2);

                            int pipeTryCreatePlace1ConnId = connector1Select2.Id;
                            int pipeTryCreatePlace2ConnId = connector2Select2.Id;
                            // NewElbowFitting receives the two nearest connectors. The length
                            // check afterwards uses the origins and directions saved before the
                            // call.
                            fittingToCreate = doc.Create.NewElbowFitting(connector1Select2, connector2Select2);
                            if (fittingToCreate != null)
                            {
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(eleD21, pipeTryCreatePlace1ConnId,
                                    connectorOrig1Pipe2, connecter1Dir2Select2);
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(eleD22, pipeTryCreatePlace2ConnId,
                                    connectorOrig2Pipe2, connecter2Dir2Select2);
                            }
                        }
                        catch (Exception ex)
                        {
                            _ = ex.Message;
                        }
                    }
                }
                else
                {
                    //create transition fitting
                    if (connector1Select2 != null && connector2Select2 != null)
                    {
                        try
                        {
                            XYZ connectorOrig1Pipe2 = connector1Select2.Origin;
                            XYZ connectorOrig2Pipe2 = connector2Select2.Origin;
                            XYZ connecter1Dir2Select2 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(eleD21, connector1Select2);
                            XYZ connecter2Dir2Select2 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(eleD22, connector2Select2);

                            int pipeTryCreatePlace1ConnId = connector1Select2.Id;
                            int pipeTryCreatePlace2ConnId = connector2Select2.Id;
                            // Nearly parallel or nearly opposite connectors are joined by a
                            // transition fitting.
                            fittingToCreate =
                                doc.Create.NewTransitionFitting(connector1Select2, connector2Select2);
                            if (fittingToCreate != null)
                            {
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(eleD21, pipeTryCreatePlace1ConnId,
                                    connectorOrig1Pipe2, connecter1Dir2Select2);
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(eleD22, pipeTryCreatePlace2ConnId,
                                    connectorOrig2Pipe2, connecter2Dir2Select2);
                            }
                        }
                        catch (Exception ex)
                        {
                            _ = ex.Message;
                        }
                    }
                }
            }

            // Insulation is added to each new FamilyInstance connected to the fitting, and to the
            // fitting itself, using the two original curves as the source.
            if (fittingToCreate != null)
            {
                Dictionary<int, Autodesk.Revit.DB.Element> connectedsystemElems = RevAPIUtils.GetConnectedElements(fittingToCreate);
                if (connectedsystemElems == null)
                {
                    connectedsystemElems = new Dictionary<int, Autodesk.Revit.DB.Element>();
                }
                if (!connectedsystemElems.ContainsKey(fittingToCreate.Id.IntegerValue))
                {
                    connectedsystemElems.Add(fittingToCreate.Id.IntegerValue, fittingToCreate);
                }

                foreach (KeyValuePair<int, Autodesk.Revit.DB.Element> elemP in connectedsystemElems)
                {
                    if (!systemElems.Contains(elemP.Value))
                    {
                        FamilyInstance fitting = elemP.Value as FamilyInstance;
                        if (fitting != null)
                        {
                            AddInsulationForFitting(doc, fitting, systemElems);
                        }
                    }
                }
            }

            return fittingToCreate;
        }

        /// <summary>
        /// Creates a takeoff fitting only when the single connected element is a created pipe,
        /// duct, cable tray or conduit segment. The takeoff is made with NewTakeoffFitting from
        /// that element's connector nearest the fitting centre. The curve length check and
        /// insulation then follow the pattern of the other fitting helpers, and any Revit exception
        /// gives null.
        /// </summary>
        private FamilyInstance CreatePipingFittingBy1Conns(Autodesk.Revit.DB.Document doc, RevitFamilyInstance fa)
        {
            FamilyInstance fittingToCreate = null;

            List<RevitElement> conns = new List<RevitElement>(fa.ConnectedElements.Values);
            // The caller guaranteed exactly one connection. A negative RevitId means its segment
            // was never created in Revit.
            if (conns[0].RevitId >= 0)
            {
                if (conns[0].RevitCateGroup == EnumRevitCategory.PipeCurves
                    || conns[0].RevitCateGroup == EnumRevitCategory.DuctCurves
                    || conns[0].RevitCateGroup == EnumRevitCategory.CableTray
                    || conns[0].RevitCateGroup == EnumRevitCategory.Conduit)
                {
                    ObriLia.Point3D bbMax = fa.BoudingBoxMax;
                    ObriLia.Point3D bbMin = fa.BoudingBoxMin;
                    double x = (bbMax.X + bbMin.X) * 0.5;
                    double y = (bbMax.Y + bbMin.Y) * 0.5;
                    double z = (bbMax.Z + bbMin.Z) * 0.5;
                    ObriLia.Point3D fittingBoudingMid = new ObriLia.Point3D(x, y, z);
                    Autodesk.Revit.DB.Element pipeR41 = doc.GetElement(new ElementId(conns[0].RevitId));
                    Connector connector1Select1 = Module1.FindNearestConnector(RevAPIUtils.GetConnectorSet(pipeR41), fittingBoudingMid);

                    List<Autodesk.Revit.DB.Element> systemElems = new List<Autodesk.Revit.DB.Element>();
                    systemElems.Add(pipeR41);

                    // Null when the element is not an MEPCurve. That null is then passed to
                    // NewTakeoffFitting, and any resulting exception is caught below.
                    MEPCurve mepCurve = pipeR41 as MEPCurve;
                    if (connector1Select1 != null)
                    {
                        try
                        {
                            XYZ connectorOrig1Pipe1 = connector1Select1.Origin;
                            XYZ connecter1Dir1Select1 = RevitMEPFamilyInstance.GetMEPCurveDirectionInCurConnector(pipeR41, connector1Select1);
                            int pipeTryCreatePlace1ConnId = connector1Select1.Id;
                            fittingToCreate = doc.Create.NewTakeoffFitting(connector1Select1, mepCurve);
                            if (fittingToCreate != null)
                            {
                                RevitMEPFamilyInstance.CheckAndRestoreMEPCurveLen(pipeR41, pipeTryCreatePlace1ConnId, connectorOrig1Pipe1, connecter1Dir1Select1);
                            }
                        }
                        catch (Exception ex)
                        {
                            _ = ex.Message;
                        }
                    }
                    if (fittingToCreate != null)
                    {
                        Dictionary<int, Autodesk.Revit.DB.Element> connectedsystemElems = RevAPIUtils.GetConnectedElements(fittingToCreate);
                        if (connectedsystemElems == null)
                        {
                            connectedsystemElems = new Dictionary<int, Autodesk.Revit.DB.Element>();
                        }
                        if (!connectedsystemElems.ContainsKey(fittingToCreate.Id.IntegerValue))
                        {
                            connectedsystemElems.Add(fittingToCreate.Id.IntegerValue, fittingToCreate);
                        }

                        foreach (KeyValuePair<int, Autodesk.Revit.DB.Element> elemP in connectedsystemElems)
                        {
                            if (!systemElems.Contains(elemP.Value))
                            {
                                FamilyInstance fitting = elemP.Value as FamilyInstance;
                                if (fitting != null)
                                {
                                    AddInsulationForFitting(doc, fitting, systemElems);
                                }
                            }
                        }
                    }
                }
            }

            return fittingToCreate;
        }

        /// <summary>
        /// Applies only to pipe and duct fittings. A fitting that already has an insulation type
        /// and a thickness above 0.0001 is left as it is. Otherwise the type name comes from the
        /// first connected element with a non-blank value, and the thickness is the largest found,
        /// for example 0.08 and 0.1 give 0.1. It returns false for null input or when insulation
        /// creation throws, and true in every other case. The fitting helpers ignore the result.
        /// </summary>
        private bool AddInsulationForFitting(Autodesk.Revit.DB.Document doc, FamilyInstance fitting, List<Autodesk.Revit.DB.Element> connectedRevitElements)
        {
            if (doc != null && fitting != null)
            {
                int faCategId = fitting.Category.Id.IntegerValue;
                // Other categories skip straight to return true without any change.
                if (faCategId == (int)BuiltInCategory.OST_PipeFitting || faCategId == (int)BuiltInCategory.OST_DuctFitting)
                {
                    Parameter pipeInsuTypeParm = fitting.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE);
                    string mepPipeInsuFinishStr = null;
                    if (pipeInsuTypeParm != null)
                    {
                        mepPipeInsuFinishStr = pipeInsuTypeParm.AsString();
                    }
                    Parameter pipeThinknesP = fitting.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                    double mepPipeInsuFinishThicknessDouble = 0.0;
                    if (pipeThinknesP != null)
                    {
                        mepPipeInsuFinishThicknessDouble = pipeThinknesP.AsDouble();
                    }
                    if (mepPipeInsuFinishStr != null && mepPipeInsuFinishThicknessDouble > 0.0001)
                    {
                        return true;
                    }

                    //prepare pipe insu data
                    string maxPipeInsuFinishStr = null;
                    double maxPipeFinishThickness = 0;
                    foreach (Autodesk.Revit.DB.Element connPipeR1 in connectedRevitElements)
                    {
                        // Once a non-blank type name is found, later elements are read only for
                        // their thickness.
                        if (string.IsNullOrWhiteSpace(maxPipeInsuFinishStr))
                        {
                            Parameter p11 = connPipeR1.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_TYPE);
                            if (p11 != null)
                            {
                                maxPipeInsuFinishStr = p11.AsString();
                            }
                        }
                        Parameter p1 = connPipeR1.get_Parameter(BuiltInParameter.RBS_REFERENCE_INSULATION_THICKNESS);
                        if (p1 != null)
                        {
                            double curValue = p1.AsDouble();
                            if (curValue > maxPipeFinishThickness)
                            {
                                maxPipeFinishThickness = curValue;
                            }
                        }
                    }
                    // Nothing is created when no connected element supplied a type name or every
                    // thickness is 0.0001 or less.
                    if (maxPipeInsuFinishStr != null && maxPipeFinishThickness > 0.0001)
                    {
                        //create insulation for curRevitFitting
                        try
                        {
                            if (fitting.Category.Id.IntegerValue == (int)BuiltInCategory.OST_PipeFitting)
                            {
                                // Gets or creates a pipe insulation type by the gathered name,
                                // then insulates the fitting with the largest thickness found.
                                PipeInsulationType pipeInsuType = RevitMEPCurve.GetOrCreatePipeInsulation(doc, maxPipeInsuFinishStr);
                                if (pipeInsuType != null)
                                {
                                    PipeInsulation pipeInsu = PipeInsulation.Create(doc, fitting.Id, pipeInsuType.Id, maxPipeFinishThickness);
                                }
                            }
                            else if (fitting.Category.Id.IntegerValue == (int)BuiltInCategory.OST_DuctFitting)
                            {
                                // Duct fittings follow the same steps with a duct insulation type.
                                DuctInsulationType pipeInsuType = RevitMEPCurve.GetOrCreateDuctInsulation(doc, maxPipeInsuFinishStr);
                                if (pipeInsuType != null)
                                {
                                    DuctInsulation pipeInsu = DuctInsulation.Create(doc, fitting.Id, pipeInsuType.Id, maxPipeFinishThickness);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }
    }
}
