/*
 * Writes a STEP (.stp) file by sending numbered records through one shared StreamWriter, each
 * record taking its id from a static counter that starts at 11. Callers pass in the data through
 * the SetBlocks overloads and then call WriteFile, which writes the header, then the block
 * definitions and block references, then the entity groups, and finally closes the work unit's
 * stream. Records refer to each other by id, so most helpers write what they depend on first and
 * return the new id for the caller to embed. A few helpers reserve an id and write the record that
 * refers to it before the record itself. Hashtables carry ids between the passes of the block
 * writer so that block references can later be tied to shape representations and transformations
 * written earlier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using StepTranslator;
using devDept.Eyeshot;
using devDept.Eyeshot.Translators;
using devDept.Geometry;

/// <summary>
/// Writes the *.stp files
/// </summary>
internal sealed class StepFileWriter
{
    #region //properties

    /// <summary>
    /// Full path taken from the WriteFileAsync arguments; it is passed, together with the name
    /// argument, to LogWriter.WriteHeader when the header is written.
    /// </summary>
    private String fullFileName;

    /// <summary>
    /// the stream writer to write to the .stp file
    /// </summary>
    private static StreamWriter writer = null;

    /// <summary>
    /// The next entity number to start writing 
    /// </summary>
    private static int nextEntityNum = 11;

    /// <summary>
    /// Static map from a key to a solid's entity id, read through TryGetSolidId; because it is
    /// static, every instance shares it and it outlives a single export within the process.
    /// </summary>
    internal static Dictionary<int, int> solidIdMap = new Dictionary<int, int>();

    /// <summary>
    /// Static companion of solidIdMap for faces, read through TryGetFaceId and shared in the same
    /// way.
    /// </summary>
    internal static Dictionary<int, int> faceIdMap = new Dictionary<int, int>();

    /// <summary>
    /// the step file try to convert into this list
    /// </summary>
    private List<StepBlock> stepBlocksList;
    /// <summary>
    /// Stored by SetBlocks and checked by checkParameters; WritePointCloud reads it.
    /// </summary>
    private List<StepPointCloud> stepPointCloudsList;
    /// <summary>
    /// Each inner list is one chain of curves, which WriteBSplineCurve hands as a unit to
    /// CurveChain.WriteCurves.
    /// </summary>
    private List<List<StepCurve>> stepCurvesList;

    /// <summary>
    /// Read by WriteFacesAndSurface and WriteHeader; each surface is written as its control point
    /// records followed by the surface record.
    /// </summary>
    private List<StepSurface> stepSurfacesList;

    /// <summary>
    /// Read by WriteStepForEntities; grouped entities and entity collections are written as their
    /// own sets, and anything else falls into one default collection.
    /// </summary>
    private List<StepEntity> stepEntitiesList;

    /// <summary>
    /// Entity groups written by Write_Entities_Layer; whether it is empty also decides if
    /// WriteHeader writes a group record for each surface.
    /// </summary>
    private List<EntityGroup> currentEntitiesList;

    /// <summary>
    /// This hashtable contains the block name as a key, and
    /// the id of its shape representation as value.
    /// </summary>
    private Hashtable hashtableAdvancedBrepShapeRepresentation;

    /// <summary>
    /// This hashtable contains the shape representation id as a key, and
    /// the list of its items as value.
    /// </summary>
    private Hashtable hashtableAdvancedBrepShapeRepresentationToUsedRepresentation;

    /// <summary>
    /// Passed by reference to every UnitsReportWriter.WriteMappedRecord call, so the mapped records
    /// of all blocks in one export share this table.
    /// </summary>
    private Hashtable hashtableManifoldSolidBrep;

    /// <summary>
    /// This hashtable contains the transformation id as a key, and
    /// the shape representation id of the referenced block as value.
    /// </summary>
    private Hashtable hashtableRepresentationItemreferencelist;

    /// <summary>
    /// Filled through IdRegistry.Register in RegisterShapeRepresentation and read by LinkAssembly
    /// with a shape representation id as key; a shape must be registered here before it can take
    /// part in an assembly link.
    /// </summary>
    private Hashtable hashtableRegisteredShapes;

    /// <summary>
    /// This hashtable contains the transformation id as a key, and
    /// the names of the parent and the referenced block as value.
    /// </summary>
    private Hashtable hashtablePendingBlockReferences;

    /// <summary>
    /// This hashtable contains the block name as a key, and
    /// the shape representation written for its block references as value.
    /// </summary>
    private Hashtable hashtableAssemblyRepresentations;

    /// <summary>
    /// Maps a block name to the representation id produced by an assembly block's own solids or
    /// face breps; the second pass of Write_Define_Blocks uses it to add a record joining that
    /// geometry to the assembly's shape representation.
    /// </summary>
    private Hashtable hashtableContainerBreps;

    /// <summary>
    /// Holds the result of the latest IdRegistry.Register call by name; each
    /// RegisterShapeRepresentation call overwrites it.
    /// </summary>
    private int productId;
    /// <summary>
    /// Id returned by the latest mapped, list or shape representation record; several methods set
    /// it and Write_Define_Blocks reads it after writing a block's geometry, so its value depends
    /// on the order of those calls.
    /// </summary>
    private int representationId;

    /// <summary>
    /// The list of block names for which a representation has already been written.
    /// </summary>
    private List<string> reorderOfCreations;

    /// <summary>
    /// The List of names of the blocks that have block references. 
    /// </summary>
    private List<string> defaultStepblockNames;

    /// <summary>
    /// The error message when the parameters are not valid
    /// </summary>
    private string errorMessage = LocalizedStrings.GetString(-478844780);

    #endregion

    /// <summary>
    /// The default constructor.
    /// </summary>
    /// <param name="Args"></param>
    public StepFileWriter(WriteFileAsync Args)
    {
        fullFileName = Args.FileName;

        // Without a caller stream the file is opened with FileMode.Create, which truncates an
        // existing file; in both cases the text is ASCII, so characters outside that range come
        // out as '?'. The static writer is replaced, so every instance writes to this stream from
        // now on.
        writer = Args.Stream == null ? new StreamWriter(File.Open(Args.FileName, FileMode.Create, FileAccess.Write), Encoding.ASCII) : new StreamWriter(Args.Stream, Encoding.ASCII);

        // Hands the writer to Args; the finally block in WriteStepForEntitesLayer later calls
        // Args.CloseStream.
        Args.SetWriter(writer);

        // Initialize containers.

        hashtableAdvancedBrepShapeRepresentation = new Hashtable();
        hashtableAdvancedBrepShapeRepresentationToUsedRepresentation = new Hashtable();
        hashtableManifoldSolidBrep = new Hashtable();
        hashtableRepresentationItemreferencelist = new Hashtable();
        hashtableRegisteredShapes = new Hashtable();
        hashtablePendingBlockReferences = new Hashtable();
        hashtableAssemblyRepresentations = new Hashtable();
        hashtableContainerBreps = new Hashtable();
        defaultStepblockNames = new List<string>();
        // HasEntities creates this list on its first call and treats null as no leaf block
        // recorded yet.
        reorderOfCreations = null;
        // Starts empty so that Write_Entities_Layer and WriteHeader can test Count even when no
        // groups were set.
        currentEntitiesList = new List<EntityGroup>();
    }

    /// <summary>
    /// The overloads differ only in the list type, so the static type of the argument picks the
    /// target field; each one stores the reference it is given, so changes to that list before
    /// WriteFile still reach the output.
    /// </summary>
    public void SetBlocks(List<StepBlock> Blocks)
    {
        stepBlocksList = Blocks;
    }

    public void SetBlocks(List<StepSurface> Surfaces)
    {
        stepSurfacesList = Surfaces;
    }

    public void SetBlocks(List<StepPointCloud> pointClouds)
    {
        stepPointCloudsList = pointClouds;
    }

    public void SetBlocks(List<StepEntity> entities)
    {
        stepEntitiesList = entities;
    }

    /// <summary>
    /// Setting groups also turns off the per-surface group records in WriteHeader, which writes
    /// them only while this list is empty.
    /// </summary>
    public void SetBlocks(List<EntityGroup> entities)
    {
        currentEntitiesList = entities;
    }

    public void SetBlocks(List<List<StepCurve>> stepCurves)
    {
        stepCurvesList = stepCurves;
    }

    /// <summary>
    /// Public entry point that forwards every argument unchanged to WriteStepForEntitesLayer.
    /// </summary>
    public Boolean WriteFile(string name, string header1, string header2, linearUnitsType linU, angularUnitsType angU, WorkUnit workUnit, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
    {
        return WriteStepForEntitesLayer(name, header1, header2, linU, angU, workUnit, backgroundWorker1, e);
    }

    /// <summary>
    /// Writes the step file.
    /// </summary>
    /// <param name="linU">The value for plane unit</param>
    /// <param name="angU">The value for plane angle</param>
    /// <param name="wu">Object to access the progress properties</param>
    private Boolean WriteStepForEntitesLayer(string name, string header1, string header2, linearUnitsType linU, angularUnitsType angU, WorkUnit wu, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
    {
        // The check runs before the try, so on failure the method returns false with nothing
        // written and the finally block's cleanup does not run; errorMessage then holds the
        // reason.
        if (!checkParameters())
            return false;

        try
        {
            // The header goes first; every record written afterwards follows it in the stream.
            WriteSTEPHeaders(name, header1, header2);

            //write all the blocks/entity in the step converter  if present
            WriteStepForData(linU, angU, wu, backgroundWorker1, e);

            // Also returned after a cancellation, because the writers only set e.Cancel and
            // return; callers tell the two cases apart through e.Cancel.
            return true;
        }
        catch (Exception error)
        {
            ((WriteFileAsync)wu).errorLog.AppendLine(error.Message);
            ((WriteFileAsync)wu).errorLog.AppendLine();
            // The message is appended to the work unit's error log, followed by a blank line, and
            // rethrown as an EyeshotException that carries only the message text.
            throw new EyeshotException(error.Message);
        }
        finally
        {
            // Runs after success, failure or cancellation alike: it releases the log writer's
            // objects and calls CloseStream on the work unit.
            LogWriter.ReleaseObjects();
            ((WriteFileAsync)wu).CloseStream();
        }
    }

    /// <summary>
    /// Wrtie entities as Step file.
    /// </summary>
    /// <param name="linU"></param>
    /// <param name="angU"></param>
    /// <param name="workUnit"></param>
    private void WriteStepForData(linearUnitsType linU, angularUnitsType angU, WorkUnit workUnit, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
    {
        // Blocks are written first, so their records and ids come before those of the entity
        // groups; a missing or empty block list skips that pass.
        if (stepBlocksList != null && stepBlocksList.Count > 0)
            Write_Define_Blocks(linU, angU, workUnit, backgroundWorker1, e);

        Write_Entities_Layer(linU, angU, workUnit, backgroundWorker1, e);
    }

    /// <summary>
    /// Writes the entity groups to step file.
    /// </summary>
    /// <param name="linU">The value for plane unit</param>
    /// <param name="angU">The value for plane angle</param>
    /// <param name="workUnit">Object to access the progress properties</param>
    private void Write_Entities_Layer(linearUnitsType linU, angularUnitsType angU, WorkUnit workUnit, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
    {
        // With no groups nothing is written here, not even an empty set.
        if (currentEntitiesList.Count > 0)
        {
            List<int> idlist;

            // Ids of the curve records from every group, gathered for one combined set written
            // after the first loop.
            List<int> polyCurves = new List<int>();

            // Ids of the surface records from every group, gathered for the combined surface
            // records written after the first loop.
            List<int> surfaceIds = new List<int>();

            List<int> blockIds = new List<int>();

            StreamWriter streamWriter = Writer();

            // The first loop handles only curves and surfaces; block solids wait for the second
            // loop, which runs after the combined curve and surface records.
            foreach (EntityGroup ent_ in currentEntitiesList)
            {
                idlist = new List<int>();

                // write curve type entities
                if (ent_.Curves != null)
                {
                    // The records are written by this call; the returned ids follow input order
                    // and leave out entity types that WriteEntityIds does not handle.
                    idlist = WriteEntityIds(ent_.Curves);

                    for (int count = 0; count < idlist.Count; count++)
                    {
                        polyCurves.Add(idlist[count]);

                        // The records already exist at this point, so this loop only gathers the
                        // ids, reports progress and checks for cancellation.
                        workUnit.UpdateProgress(count, idlist.Count, ((WriteFileAsync)workUnit).SavingEntitiesText, backgroundWorker1, false);

                        // If the cancellation flag is set then clean up and return.
                        if (backgroundWorker1 != null && backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            // Returning here leaves the file cut off after the records written so
                            // far; the caller's finally block still closes the stream.
                            return;
                        }
                    }

                    string idlis_ = string.Empty;

                    // The group record lists the ids just written, so it has to come after them in
                    // the stream.
                    ListFormatter.FormatIdList(idlist, ref idlis_);

                    string linoutput = string.Empty, header2 = string.Empty;

                    // Reserves the next id for the group record and starts its text; the id is not
                    // kept, because no other record refers to group records.
                    AppendNamedLine(LocalizedStrings.GetString(-478842565), ref header2);

                    // The group's name and description go in with the id list. For example, if the
                    // curves came back as ids 20 and 25, the group record takes the next free id
                    // and lists both.
                    linoutput = string.Format(LocalizedStrings.GetString(-478844196), ent_.Name, ent_.Description, idlis_);

                    header2 += linoutput;

                    header2 += ListFormatter.LineEnd;

                    streamWriter.WriteLine(header2);

                    // Sets the progress to full for this group once its record is written.
                    workUnit.UpdateProgress(100, 100, ((WriteFileAsync)workUnit).SavingEntitiesText, backgroundWorker1, false);
                }

                // write surface type entities
                if (ent_.Surfaces != null)
                {
                    // Same sequence as for curves, using the surface records written by
                    // WriteSurfaceEntities.
                    idlist = WriteSurfaceEntities(ent_.Surfaces);

                    for (int count = 0; count < idlist.Count; count++)
                    {
                        surfaceIds.Add(idlist[count]);

                        workUnit.UpdateProgress(count, idlist.Count, ((WriteFileAsync)workUnit).SavingEntitiesText, backgroundWorker1, false);

                        // If the cancellation flag is set then clean up and return.
                        if (backgroundWorker1 != null && backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }

                    string idlis_ = string.Empty;

                    ListFormatter.FormatIdList(idlist, ref idlis_);

                    string linoutput = string.Empty, header2 = string.Empty;

                    AppendNamedLine(LocalizedStrings.GetString(-478842565), ref header2);

                    linoutput = string.Format(LocalizedStrings.GetString(-478844196), ent_.Name, ent_.Description, idlis_);

                    header2 += linoutput;

                    header2 += ListFormatter.LineEnd;

                    streamWriter.WriteLine(header2);

                    workUnit.UpdateProgress(100, 100, ((WriteFileAsync)workUnit).SavingEntitiesText, backgroundWorker1, false);
                }
            }

            // All surfaces from every group share one pair of records: a list of every surface id
            // tied to a unit record, then a second record pointing at that list; both refer to the
            // same unit record id.
            if (surfaceIds.Count > 0)
            {
                int groupID = -1;

                List<int> umpti = new List<int>();

                // The unit record is written before both records that use its id.
                groupID = UnitsReportWriter.WriteUnitRecord(linU, angU);

                string surfaceList = string.Empty, coarsting = string.Empty;

                int coordID = 0;

                ListFormatter.FormatIdList(surfaceIds, ref surfaceList);

                // coordID becomes the only item listed by the second record built below.
                coordID = AppendNamedLine(LocalizedStrings.GetString(-478839853), ref coarsting);

                coarsting = coarsting + surfaceList + LocalizedStrings.GetString(-478815429);

                coarsting += LocalizedStrings.GetString(-478826616) + Convert.ToString(groupID);

                coarsting += ListFormatter.LineEnd;

                streamWriter.WriteLine(coarsting);

                umpti.Add(coordID);

                string shapeString = string.Empty;

                AppendNamedLine(LocalizedStrings.GetString(-478844214), ref shapeString);

                string shapeList = string.Empty;

                ListFormatter.FormatIdList(umpti, ref shapeList);

                shapeString = shapeString + shapeList + LocalizedStrings.GetString(-478815429);

                shapeString += LocalizedStrings.GetString(-478826616) + Convert.ToString(groupID);

                shapeString += ListFormatter.LineEnd;

                streamWriter.WriteLine(shapeString);
            }

            // All curves from every group go into one set record, which then gets its own shape
            // representation in the given units.
            if (polyCurves.Count > 0)
            {
                string curveList = string.Empty, setString = string.Empty;

                List<int> tempCreationIDList = new List<int>();

                int setID = 0;

                ListFormatter.FormatIdList(polyCurves, ref curveList);

                setID = AppendNamedLine(LocalizedStrings.GetString(-478844181), ref setString);

                setString += curveList;

                setString += ListFormatter.LineEnd;

                streamWriter.WriteLine(setString);

                tempCreationIDList.Add(setID);

                Write_Shape_Representation(ref tempCreationIDList, linU, angU);
            }

            // Second loop: block solids are written only after the combined curve and surface
            // records are complete.
            foreach (EntityGroup ent in currentEntitiesList)
            {
                idlist = new List<int>();

                // write block type entities
                if (ent.Blocks != null)
                {
                    // Only blocks without block references produce ids here; WriteBlockSolids
                    // skips the others.
                    idlist = WriteBlockSolids(ent.Blocks, linU, angU);

                    for (int count = 0; count < idlist.Count; count++)
                    {
                        blockIds.Add(idlist[count]);

                        workUnit.UpdateProgress(count, idlist.Count, ((WriteFileAsync)workUnit).SavingEntitiesText, backgroundWorker1, false);

                        // If the cancellation flag is set then clean up and return.
                        if (backgroundWorker1 != null && backgroundWorker1.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }

                    string idlis_ = string.Empty;

                    ListFormatter.FormatIdList(idlist, ref idlis_);

                    string linoutput = string.Empty, header1 = string.Empty;

                    AppendNamedLine(LocalizedStrings.GetString(-478842565), ref header1);

                    linoutput = string.Format(LocalizedStrings.GetString(-478844196), ent.Name, ent.Description, idlis_);

                    header1 += linoutput;

                    header1 += ListFormatter.LineEnd;

                    streamWriter.WriteLine(header1);

                    workUnit.UpdateProgress(100, 100, ((WriteFileAsync)workUnit).SavingEntitiesText, backgroundWorker1, false);
                }
            }
        }
    }

    /// <summary>
    /// Writes the point cloud entities to the step file.
    /// </summary>
    private void WritePointCloud()
    {
        // A null or empty list writes nothing; otherwise each point cloud writes itself through
        // TranslatorFacilitator.
        if (stepPointCloudsList == null || stepPointCloudsList.Count < 1) return;

        foreach (StepPointCloud pointCloud in stepPointCloudsList)
        {
            pointCloud.TranslatorFacilitator();
        }
    }

    /// <summary>
    /// Writes the curve lists to the step file.
    /// </summary>
    private void WriteBSplineCurve()
    {
        // Each inner list is written as one chain; the ids that CurveChain.WriteCurves returns are
        // not kept.
        if (stepCurvesList == null || stepCurvesList.Count < 1) return;

        foreach (List<StepCurve> curves in stepCurvesList)
        {
            CurveChain.WriteCurves(curves);
        }
    }

    /// <summary>
    /// Writes the Entities to the step file.
    /// </summary>
    /// <param name="LinearUnit">The value for plane unit</param>
    /// <param name="AngularUnit">The value for plane angle</param>
    private void WriteStepForEntities(linearUnitsType LinearUnit, angularUnitsType AngularUnit)
    {
        // A null list writes nothing, but an empty list still reaches the default collection below
        // and writes an empty collection with its shape representation.
        if (stepEntitiesList == null) return;

        String strRWST, defaultString;
        Boolean hasPolyCurve = false;
        List<int> geometryLst;
        List<int> ListOfmultpleEntityId;
        int curveEntityID;

        foreach (StepEntity EY in stepEntitiesList)
        {
            geometryLst = new List<int>();
            ListOfmultpleEntityId = new List<int>();
            strRWST = string.Empty;
            curveEntityID = 0;

            GroupedEntity grouped = EY as GroupedEntity;

            // GroupedEntity and EntityCollection each get their own set record, under a different
            // record name, and each set then gets its own shape representation.
            if (grouped != null)
            {
                // The flag is never cleared inside the loop, so once any grouped or collection
                // entity has been seen, the default collection below is skipped.
                hasPolyCurve = true;

                geometryLst = WriteEntityIds(grouped.Items);

                // The set record's id is reserved after its items are written, so it is larger
                // than every id it lists.
                curveEntityID = AppendNamedLine(LocalizedStrings.GetString(-478844181), ref strRWST);
            }
            else
            {
                EntityCollection collection = EY as EntityCollection;

                if (collection != null)
                {
                    hasPolyCurve = true;

                    geometryLst = WriteEntityIds(collection.Items);

                    curveEntityID = AppendNamedLine(LocalizedStrings.GetString(-478844407), ref strRWST);
                }
            }

            if (hasPolyCurve)
            {
                string geometryLst_ = string.Empty;

                ListFormatter.FormatIdList(geometryLst, ref geometryLst_);

                strRWST += geometryLst_;
                strRWST += ListFormatter.LineEnd;

                Writer().WriteLine(strRWST);

                ListOfmultpleEntityId.Add(curveEntityID);
                Write_Shape_Representation(ref ListOfmultpleEntityId, LinearUnit, AngularUnit);
            }
        }

        // Reached only when no entity in the list was a GroupedEntity or EntityCollection; all
        // entities are then wrapped in one EntityCollection and written as a single collection
        // record with one shape representation.
        if (!hasPolyCurve)
        {
            //writing all the entities as one collection
            List<int> defaultIds = new List<int>();

            defaultString = string.Empty;

            int collectionID = 0;

            EntityCollection defaultCollection = new EntityCollection(stepEntitiesList);

            // WriteEntityIds does the filtering: entities of types it does not handle are left out
            // of the collection.
            List<int> itemIds = WriteEntityIds(defaultCollection.Items);

            collectionID = AppendNamedLine(LocalizedStrings.GetString(-478844407), ref defaultString);

            string geometryLstStr = string.Empty;

            ListFormatter.FormatIdList(itemIds, ref geometryLstStr);

            defaultString += geometryLstStr;
            defaultString += ListFormatter.LineEnd;

            Writer().WriteLine(defaultString);

            defaultIds.Add(collectionID);
            Write_Shape_Representation(ref defaultIds, LinearUnit, AngularUnit);
        }
    }

    /// <summary>
    /// Writes the solids of the blocks without block references and returns their ids.
    /// </summary>
    public List<int> WriteBlockSolids(List<StepEntity> blocks, linearUnitsType linU, angularUnitsType angU)
    {
        List<int> idlist = new List<int>();

        int CHid;
        bool alreadyCreatedBlock;

        List<int> writtenIds = new List<int>();

        CHid = -1;
        alreadyCreatedBlock = false;

        // Every item must be a StepBlock, because the typed foreach casts each one and throws
        // InvalidCastException otherwise. Blocks with references are skipped here;
        // Write_Define_Blocks handles them.
        foreach (StepBlock block in blocks)
        {
            if (block.blockRefs.Count == 0)
            {
                if (block.solidItems.Count > 0)
                {
                    foreach (solidData sd_ in block.solidItems)
                    {
                        // Leaves the solid's id in CHid, and that id is added to the returned list
                        // before WriteMappedRecord can change CHid; writtenIds is shared by all
                        // solids of this call.
                        sd_.Write_Step_File(ref writtenIds, ref CHid, linU, angU);

                        idlist.Add(CHid);

                        // CHid is passed by reference, so after this call it may hold a different
                        // id; alreadyCreatedBlock is always false here.
                        representationId = UnitsReportWriter.WriteMappedRecord(ref CHid, CHid, ref hashtableManifoldSolidBrep, alreadyCreatedBlock, block.lengthUnit, block.angleUnit);
                    }
                }

                // Layer and color attach to CHid as it stands after the last solid; a block
                // without solids reuses the previous block's value, or -1 for the first block.
                if (block.Layer != null)
                {
                    LayerTable.AssignLayer(block.Layer, CHid);
                }

                if (block.color[0] != -1d)
                {
                    int colorId = LayerTable.WriteColor(block.color);

                    // Writes a styled item that links the color record to CHid; the returned
                    // styled id is not kept here.
                    Assign_ControlPoint_for_EntitesSoided(ref colorId, ref CHid);
                }
            }
        }

        return idlist;
    }

    /// <summary>
    /// Writes the surfaces and returns their ids.
    /// </summary>
    public List<int> WriteSurfaceEntities(List<StepEntity> surfaces)
    {
        string surfaceString;
        List<int> idlist;
        int ControlPointId;

        StreamWriter streamWriter = Writer();

        idlist = new List<int>();

        List<int> styledIds = new List<int>();

        int surfaceId;
        string reference, outstring;
        int styledId;

        // Every item must be a StepSurface. For each surface the order is: control point records,
        // then the styled item if it has a color, then the surface record. The surface id is
        // reserved before the styled item, so the styled item can point to it even though the
        // surface line is written later.
        foreach (StepSurface SS in surfaces)
        {
            ControlPointId = 0;

            // ControlPointId comes back as the id of the record wrapping the control points, and
            // it is used twice in the surface text.
            LoadListofControlPointToFile(ref ControlPointId, SS);

            surfaceString = string.Empty;

            surfaceId = AppendNamedLine(LocalizedStrings.GetString(-478844383), ref surfaceString);

            reference = LocalizedStrings.GetString(-478844352) + Convert.ToString(ControlPointId);
            outstring = string.Format(LocalizedStrings.GetString(-478844297), reference, ControlPointId);

            // A first color component of -1 means the surface has no color and gets no styled
            // item.
            if (SS.color[0] != -1d)
            {
                int colorId = LayerTable.WriteColor(SS.color);

                styledId = Assign_ControlPoint_for_EntitesSoided(ref colorId, ref surfaceId);

                styledIds.Add(styledId);
            }

            surfaceString += outstring;

            streamWriter.WriteLine(surfaceString);

            idlist.Add(surfaceId);
        }

        // One id per surface, in input order.
        return idlist;
    }

    /// <summary>
    /// Writes the entities and returns their ids.
    /// </summary>
    public List<int> WriteEntityIds(List<StepEntity> entities)
    {
        int id = 0;

        List<int> idlist = new List<int>();

        // The type tests run in this order and the first match wins, so for types derived from one
        // another the earlier test decides which writer runs. Entities that match none are skipped
        // and add no id, so the result can be shorter than the input.
        foreach (StepEntity entity in entities)
        {
            if (entity is CartesianPoint)
            {
                id = CartesianPoint.WritePoint((entity as CartesianPoint).Coordinates);
            }
            else if (entity is Trimmed_Curve)
            {
                id = (entity as Trimmed_Curve).WriteTrimmedCurve();
            }
            else if (entity is CurvedEntity)
            {
                id = (entity as CurvedEntity).WriteCurve();
            }
            else if (entity is ConicEntity)
            {
                id = (entity as ConicEntity).WriteConic();
            }
            else if (entity is CurveChain)
            {
                // The chain is flattened into one curve list by CollectCurves and written as a
                // whole; the single id returned stands for the entire chain.
                CurveChain chain = entity as CurveChain;

                List<StepCurve> curves = new List<StepCurve>();

                chain.CollectCurves(ref curves);

                List<List<StepCurve>> curveLists = new List<List<StepCurve>>();

                curveLists.Add(curves);

                foreach (List<StepCurve> curveList in curveLists)
                {
                    id = CurveChain.WriteCurves(curveList);
                }
            }
            else if (entity is SurfaceEntity)
            {
                id = (entity as SurfaceEntity).WriteSurface();
            }
            else if (entity is EdgeEntity)
            {
                id = (entity as EdgeEntity).WriteEdge();
            }
            else if (entity is FaceEntity)
            {
                id = (entity as FaceEntity).WriteFace();
            }
            else if (entity is Polyline)
            {
                id = (entity as Polyline).WritePolyLine();
            }
            else if (entity is PolylineEntity)
            {
                id = (entity as PolylineEntity).WritePolyline();
            }
            else if (entity is BoundedCurve)
            {
                id = (entity as BoundedCurve).WriteBoundedCurve();
            }
            else
            {
                continue;
            }

            // id is shared by all branches, but every branch that reaches this line assigns it
            // first.
            idlist.Add(id);
        }

        return idlist;
    }

    /// <summary>
    /// Writes the blocks and the block references to the step file.
    /// </summary>
    /// <param name="linU">The value for plane unit</param>
    /// <param name="angU">The value for plane angle</param>
    /// <param name="workUnit">Object to access the progress properties</param>
    private void Write_Define_Blocks(linearUnitsType linU, angularUnitsType angU, WorkUnit workUnit, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
    {
        // Works in three passes over the same list. The first writes the geometry of every block
        // and records the names of assemblies, meaning blocks with references. The second writes
        // placements and transformations and links assemblies to leaf blocks. The third links
        // assemblies nested inside assemblies. Later passes look up ids stored by earlier ones, so
        // the passes cannot be reordered.
        if (stepBlocksList == null || stepBlocksList.Count < 1) return;

        StepBlock block, newBlock;

        string tagedString;

        int length, counter, CHid = -1, geometryId = -1, faceId = -1;
        bool hasBlockRefs = false;

        List<int> idlist;

        List<int> ids;

        List<int> styledIds = new List<int>();

        List<int> writtenIds = new List<int>();

        // If any block has references, every leaf block's shape representation is registered
        // below, because LinkAssembly needs registered ids on both sides; the flag is also passed
        // to WriteMappedRecord.
        foreach (StepBlock stepBlock in stepBlocksList)
        {
            if (stepBlock.blockRefs.Count > 0)
            {
                hasBlockRefs = true;
                break;
            }
        }

        length = stepBlocksList.Count;

        for (counter = 0; counter < length; counter++)
        {
            block = stepBlocksList[counter];

            idlist = new List<int>();

            // Its name goes into defaultStepblockNames, which the later passes use to tell
            // assemblies apart from leaf blocks.
            if (block.blockRefs.Count > 0)
            {
                defaultStepblockNames.Add(block.NameID);

                if (block.solidItems.Count > 0)
                {
                    foreach (solidData sd_ in block.solidItems)
                    {
                        // Writes the Faces and Surface entity
                        sd_.Write_Step_File(ref writtenIds, ref CHid, linU, angU);

                        geometryId = CHid;

                        idlist.Add(geometryId);

                        representationId = UnitsReportWriter.WriteMappedRecord(ref geometryId, CHid, ref hashtableManifoldSolidBrep, hasBlockRefs, block.lengthUnit, block.angleUnit);
                    }

                    // Uses the representationId left by the last solid as the header id and lists
                    // every solid id written for this block.
                    Write_Shape_Representation_for_Defining_Blocks(representationId, 0, idlist, linU, angU);

                    // Only the first block with a given name is recorded; later blocks with the
                    // same name keep the first id.
                    if (!hashtableContainerBreps.Contains(block.NameID))
                        hashtableContainerBreps.Add(block.NameID, representationId);
                }
                else
                {
                    // Face breps are used only when the assembly has no solids, and their ids go
                    // into one list record.
                    if (block.faceBrep.Count > 0)
                    {
                        List<int> mulitpleEntityID = new List<int>();

                        foreach (FaceBrep fb in block.faceBrep)
                        {
                            // Writes the Faces and Surface entity
                            fb.GenerateFaceBrepStepFile(ref writtenIds, ref CHid);

                            faceId = CHid;

                            mulitpleEntityID.Add(faceId);
                        }

                        representationId = UnitsReportWriter.WriteListRecord(ref mulitpleEntityID, CHid, block.lengthUnit, block.angleUnit);

                        if (!hashtableContainerBreps.Contains(block.NameID))
                            hashtableContainerBreps.Add(block.NameID, representationId);
                    }
                }
            }
            else
            {
                // lineID stays empty unless some geometry is written; it is the name passed to
                // RegisterShapeRepresentation.
                string lineID = string.Empty;

                if (block.solidItems.Count > 0)
                {
                    foreach (solidData sd_ in block.solidItems)
                    {
                        // Solids whose outer list of surfaces is empty are skipped here; solids
                        // with curved surfaces are handled by the later loop.
                        if (sd_.outer.getlistofSurafces.Count > 0)
                        {
                            // Writes the Faces and Surface entity
                            sd_.Write_Step_File(ref writtenIds, ref CHid, linU, angU);

                            lineID = block.NameID;

                            geometryId = CHid;

                            idlist.Add(geometryId);

                            representationId = UnitsReportWriter.WriteMappedRecord(ref geometryId, CHid, ref hashtableManifoldSolidBrep, hasBlockRefs, block.lengthUnit, block.angleUnit);
                        }
                    }
                }

                // Face breps are written in addition to any solids, and their list record replaces
                // representationId, so when a block has both, the face brep record is the one
                // registered below.
                if (block.faceBrep.Count > 0)
                {
                    List<int> mulitpleEntityID = new List<int>();

                    foreach (FaceBrep fb in block.faceBrep)
                    {
                        if (fb.listOfSurface.Count > 0)
                        {
                            // Writes the Faces and Surface entity
                            fb.GenerateFaceBrepStepFile(ref writtenIds, ref CHid);

                            lineID = block.NameID;

                            geometryId = CHid;

                            mulitpleEntityID.Add(geometryId);
                        }
                    }

                    representationId = UnitsReportWriter.WriteListRecord(ref mulitpleEntityID, CHid, block.lengthUnit, block.angleUnit);
                }

                if (block.solidItems.Count > 0)
                {
                    foreach (solidData soidm in block.solidItems)
                    {
                        // A solid with curved surfaces goes through Write_Step_File here as well,
                        // so a solid that passes both tests is written in both loops. It also gets
                        // a placement at the origin with axis (0,0,1) and reference direction
                        // (1,0,0), plus its own shape representation.
                        if (soidm.listOfCurvedSurface.Count > 0)
                        {
                            soidm.Write_Step_File(ref writtenIds, ref CHid, linU, angU);

                            lineID = block.NameID;

                            geometryId = CHid;

                            double[] point = new double[3], axis = new double[] { 0.0, 0.0, 1.0 }, refDir = new double[] { 1, 0, 0 };

                            List<int> curvedId = new List<int>();

                            int curvedD = WriteAxisPlacement(point, axis, refDir);

                            curvedId.Add(curvedD);

                            representationId = Write_Shape_Representation(ref curvedId, linU, angU);

                            // The record joining the shape representation to the solid reserves
                            // its id directly and uses the block's display name.
                            int serial = NextId();

                            string advDataRep = LocalizedStrings.GetString(-478826616) + Convert.ToString(serial) + LocalizedStrings.GetString(-478819532);

                            tagedString = string.Empty;

                            tagedString = string.Format(LocalizedStrings.GetString(-478844318), block.Name, representationId, CHid);

                            advDataRep += tagedString;

                            Writer().WriteLine(advDataRep);
                        }
                    }
                }

                // Layer and color go to geometryId, the last geometry written for this block; a
                // block that wrote no geometry uses the previous block's id.
                if (block.Layer != null)
                {
                    LayerTable.AssignLayer(block.Layer, geometryId);
                }

                if (block.color[0] != -1d)
                {
                    int colorId = LayerTable.WriteColor(block.color);

                    int styledId = Assign_ControlPoint_for_EntitesSoided(ref colorId, ref geometryId);

                    styledIds.Add(styledId);
                }

                // Stores whatever representationId holds now: the last record written for this
                // block, or an earlier block's record if this one wrote none. A repeated name
                // keeps its first entry.
                if (!hashtableAdvancedBrepShapeRepresentation.Contains(block.NameID))
                {
                    hashtableAdvancedBrepShapeRepresentation.Add(block.NameID, representationId);

                    if (!hashtableAdvancedBrepShapeRepresentationToUsedRepresentation.Contains(representationId))
                    {
                        // Only the solids' ids are kept here; a reference to this block reuses
                        // them when it writes the block's defining representation.
                        hashtableAdvancedBrepShapeRepresentationToUsedRepresentation.Add(representationId, idlist);

                        if (hasBlockRefs)
                            RegisterShapeRepresentation(representationId, lineID);
                    }
                }

                // In this pass progress and cancellation are checked only for leaf blocks;
                // assemblies are counted in the second pass.
                workUnit.UpdateProgress(counter + 1, length, ((WriteFileAsync)workUnit).SavingBlocksText, backgroundWorker1, false);

                // If the cancellation flag is set then clean up and return.
                if (backgroundWorker1 != null && backgroundWorker1.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        // Second pass, assemblies only. Each reference gets two axis placements and a
        // transformation between them. References to leaf blocks are linked right here, and
        // references to other assemblies are parked in hashtablePendingBlockReferences for the
        // third pass.
        for (counter = 0; counter < length; counter++)
        {
            newBlock = stepBlocksList[counter];

            if (newBlock.blockRefs.Count > 0)
            {
                ids = new List<int>();

                foreach (StepBlockRef mainBlearn in newBlock.blockRefs)
                {
                    string blockRefName = string.Empty;

                    // These one-element arrays are placeholders; WriteDirection reads three
                    // elements, so this works only if GetData returns full arrays through the ref
                    // parameters.
                    double[] x = new double[1], y = new double[1], z = new double[1], xx = new double[1], yx = new double[1], zx = new double[1];

                    mainBlearn.GetData(
                        ref blockRefName,
                        ref x, ref y, ref z,
                        ref xx, ref yx, ref zx);

                    blockRefName = GetName(blockRefName);

                    // The ids of the first placements are collected for the assembly's own shape
                    // representation written below.
                    int serialNumber = WriteAxisPlacement(x, y, z);

                    ids.Add(serialNumber);

                    int zPlanePoint = WriteAxisPlacement(xx, yx, zx);

                    // csnd is the transformation id and becomes the key in both the pending table
                    // and the item-reference table.
                    int csnd = Write_Block(serialNumber, zPlanePoint);

                    bool isAssembly = false;

                    foreach (string blockName in defaultStepblockNames)
                    {
                        if (blockName == blockRefName)
                        {
                            // The key string joins parent name, child name and transformation id
                            // with a separator, and the third pass rebuilds the same string to
                            // find it. For example, parent "P", child "C" and id 57 are joined in
                            // that order.
                            string pendingReference = newBlock.NameID + LocalizedStrings.GetString(-478819580) + blockRefName + LocalizedStrings.GetString(-478819580) + csnd;

                            hashtablePendingBlockReferences.Add(csnd, pendingReference);

                            isAssembly = true;
                            break;
                        }
                    }

                    if (!isAssembly)
                    {
                        // Unboxing throws if the first pass never stored this name, so every leaf
                        // block that is referenced must be in the block list.
                        int TransformationBlockId = (int)hashtableAdvancedBrepShapeRepresentation[blockRefName];

                        hashtableRepresentationItemreferencelist.Add(csnd, TransformationBlockId);

                        // HasEntities is true only for the first reference to each leaf name, so
                        // the leaf's defining representation is written once, at the leaf's
                        // representation id, pointing at the second placement of that first
                        // reference.
                        if (HasEntities(blockRefName))
                        {
                            List<int> idlist1 = (List<int>)hashtableAdvancedBrepShapeRepresentationToUsedRepresentation[TransformationBlockId];

                            Write_Shape_Representation_for_Defining_Blocks(TransformationBlockId, zPlanePoint, idlist1, mainBlearn.lengthUnit, mainBlearn.angleUnit);
                        }
                    }
                }

                // Matches this assembly's own name, so the body runs once for each entry equal to
                // it.
                foreach (string ae_ in defaultStepblockNames)
                {
                    if (ae_ == newBlock.NameID)
                    {
                        string blockContent = newBlock.NameID;

                        // The assembly's shape representation lists the first placement of every
                        // reference, in reference order.
                        int AdvencedBrepStId = Write_Shape_Representation(ref ids, newBlock.lengthUnit, newBlock.angleUnit);

                        if (hashtableContainerBreps.Contains(newBlock.NameID))
                        {
                            int containerID = (int)hashtableContainerBreps[newBlock.NameID];

                            int serial = NextId();

                            string Items = LocalizedStrings.GetString(-478826616) + Convert.ToString(serial) + LocalizedStrings.GetString(-478819532);

                            tagedString = string.Empty;

                            tagedString = string.Format(LocalizedStrings.GetString(-478844318), newBlock.Name, AdvencedBrepStId, containerID);

                            Items += tagedString;

                            Writer().WriteLine(Items);
                        }

                        // Hashtable.Add throws ArgumentException if two assemblies share a NameID.
                        hashtableAssemblyRepresentations.Add(newBlock.NameID, AdvencedBrepStId);

                        RegisterShapeRepresentation(AdvencedBrepStId, blockContent);

                        for (int refIndex = 0; refIndex < newBlock.blockRefs.Count; refIndex++)
                        {
                            string refName = newBlock.blockRefs[refIndex].BlockName;

                            refName = GetName(refName);

                            bool refIsAssembly = false;

                            foreach (string assemblyName in defaultStepblockNames)
                            {
                                if (assemblyName == refName)
                                {
                                    refIsAssembly = true;
                                    break;
                                }
                            }

                            // Leaf references are linked now; assembly children wait for the third
                            // pass, when every assembly representation exists.
                            if (!refIsAssembly)
                            {
                                int shapeId = (int)hashtableAdvancedBrepShapeRepresentation[refName];

                                // Example: two references to leaf L, whose representation is 40,
                                // stored transformations 60 and 66, both mapped to 40. The first
                                // lookup returns one of them and removes it, so the second returns
                                // the other; if none is left, -1 is written as the transformation.
                                // Hashtable order is unspecified, so which reference gets which
                                // transformation is not fixed.
                                int transformationId = FindTransformationId(shapeId);

                                hashtableRepresentationItemreferencelist.Remove(transformationId);

                                int relationId = WriteRepresentationRelationship(AdvencedBrepStId, shapeId, transformationId);

                                LinkAssembly(relationId, AdvencedBrepStId, shapeId);
                            }
                        }
                    }
                }
            }

            // Progress is reported for every block in this pass, assemblies and leaves alike.
            workUnit.UpdateProgress(counter + 1, length, ((WriteFileAsync)workUnit).SavingEntitiesText, backgroundWorker1, false);

            // If the cancellation flag is set then clean up and return.
            if (backgroundWorker1 != null && backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }

        // Third pass: links assemblies nested in assemblies, using the entries parked by the
        // second pass. It is not reached after a cancellation, because the earlier passes return
        // first.
        foreach (StepBlock parentBlock in stepBlocksList)
        {
            if (parentBlock.blockRefs.Count > 0)
            {
                for (int refIndex = 0; refIndex < parentBlock.blockRefs.Count; refIndex++)
                {
                    string childName = parentBlock.blockRefs[refIndex].BlockName;

                    childName = GetName(childName);

                    foreach (string assemblyName in defaultStepblockNames)
                    {
                        if (assemblyName == childName)
                        {
                            int transformationId = -1;

                            // Each match is removed, so repeated references to the same child
                            // assembly use different transformations. The break right after Remove
                            // stops the enumeration over the changed Hashtable, which would
                            // otherwise throw. If nothing matches, -1 is used.
                            foreach (int key in hashtablePendingBlockReferences.Keys)
                            {
                                string storedReference = (string)hashtablePendingBlockReferences[key];

                                string expectedReference = parentBlock.NameID + LocalizedStrings.GetString(-478819580) + assemblyName + LocalizedStrings.GetString(-478819580) + key;

                                if (storedReference == expectedReference)
                                {
                                    transformationId = key;

                                    hashtablePendingBlockReferences.Remove(key);
                                    break;
                                }
                            }

                            // Both ends are assemblies, so the second pass stored both in
                            // hashtableAssemblyRepresentations.
                            int parentShapeId = (int)hashtableAssemblyRepresentations[parentBlock.NameID];

                            int childShapeId = (int)hashtableAssemblyRepresentations[assemblyName];

                            int relationId = WriteRepresentationRelationship(parentShapeId, childShapeId, transformationId);

                            LinkAssembly(relationId, parentShapeId, childShapeId);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the transformation that references the given shape representation, -1 if there is none.
    /// </summary>
    private int FindTransformationId(int shapeId)
    {
        // Linear scan; Hashtable order is unspecified, so when several keys match, any one of them
        // may be returned.
        foreach (int key in hashtableRepresentationItemreferencelist.Keys)
        {
            if ((int)hashtableRepresentationItemreferencelist[key] == shapeId)
                return key;
        }

        return -1;
    }

    /// <summary>
    /// Writes the three records that tie one relationship into the assembly structure: a usage
    /// between the registered ids of parent and child, a shape definition of that usage, and a
    /// record joining the relationship to that definition. Their ids rise in that order. Always
    /// returns true.
    /// </summary>
    private bool LinkAssembly(int relationId, int parentShapeId, int childShapeId)
    {
        string header, linoutput;

        // Unboxing throws if either shape id was never registered through
        // RegisterShapeRepresentation.
        int parentId = (int)hashtableRegisteredShapes[parentShapeId];

        int childId = (int)hashtableRegisteredShapes[childShapeId];

        int usageId = WriteAssemblyUsage(parentId, childId);

        int definitionId = WriteShapeDefinition(usageId);

        int id = NextId();

        header = LocalizedStrings.GetString(-478826616) + Convert.ToString(id) + LocalizedStrings.GetString(-478819532);

        linoutput = string.Empty;

        linoutput = string.Format(LocalizedStrings.GetString(-478843987), relationId, definitionId);

        header += linoutput;

        Writer().WriteLine(header);

        return true;
    }

    /// <summary>
    /// Writes one record under a new id that wraps the usage id, and returns that id for
    /// LinkAssembly.
    /// </summary>
    private int WriteShapeDefinition(int usageId)
    {
        int id = NextId();

        string header = LocalizedStrings.GetString(-478826616) + Convert.ToString(id) + LocalizedStrings.GetString(-478819532);

        string linoutput = string.Empty;

        linoutput = string.Format(LocalizedStrings.GetString(-478843932), usageId);

        header += linoutput;

        Writer().WriteLine(header);

        return id;
    }

    /// <summary>
    /// Writes one record under a new id carrying the registered parent and child ids, parent first.
    /// </summary>
    private int WriteAssemblyUsage(int parentId, int childId)
    {
        int id = NextId();

        string header = LocalizedStrings.GetString(-478826616) + Convert.ToString(id) + LocalizedStrings.GetString(-478819532);

        string linoutput = string.Empty;

        linoutput = string.Format(LocalizedStrings.GetString(-478844152), parentId, childId);

        header += linoutput;

        Writer().WriteLine(header);

        return id;
    }

    /// <summary>
    /// The format arguments put the child first, then the parent, then the transformation, which is
    /// the reverse of the parameter order.
    /// </summary>
    private int WriteRepresentationRelationship(int parentShapeId, int childShapeId, int transformationId)
    {
        int id = NextId();

        string header = LocalizedStrings.GetString(-478826616) + Convert.ToString(id) + LocalizedStrings.GetString(-478819532);

        string linoutput = string.Empty;

        linoutput = string.Format(LocalizedStrings.GetString(-478844058), childShapeId, parentShapeId, transformationId);

        header += linoutput;

        Writer().WriteLine(header);

        return id;
    }

    /// <summary>
    /// Returns true the first time a block without block references is asked for.
    /// </summary>
    private bool HasEntities(string blockRefName)
    {
        // Example with leaf names A, B, A in that order: the results are true, true, false. An
        // assembly name always gives false and is not recorded.
        bool found = false;

        foreach (string blockName in defaultStepblockNames)
        {
            if (blockName == blockRefName)
                return false;
        }

        if (reorderOfCreations == null)
        {
            reorderOfCreations = new List<string>();
            reorderOfCreations.Add(blockRefName);
            return true;
        }

        foreach (string blckName in reorderOfCreations)
        {
            if (blckName == blockRefName)
            {
                found = true;
                break;
            }
        }

        if (!found)
        {
            reorderOfCreations.Add(blockRefName);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Return int ID of written shape representation.
    /// </summary>
    private int Write_Shape_Representation(ref List<int> entityID, linearUnitsType unitOfLinear, angularUnitsType unitOfAngular)
    {
        // Writes the unit record first, then the shape representation that lists entityID and
        // points to that unit record, and returns the representation's id, which is larger than
        // the unit record's. entityID is not changed even though it is passed by reference.
        int groupID = -1;

        string shapeString = string.Empty;

        groupID = UnitsReportWriter.WriteUnitRecord(unitOfLinear, unitOfAngular);

        int Identity = AppendNamedLine(LocalizedStrings.GetString(-478844214), ref shapeString);

        string idlis_ = string.Empty;

        ListFormatter.FormatIdList(entityID, ref idlis_);

        shapeString = shapeString + idlis_ + LocalizedStrings.GetString(-478815429);

        string groupReference = LocalizedStrings.GetString(-478826616) + Convert.ToString(groupID);

        shapeString += groupReference;

        shapeString += ListFormatter.LineEnd;

        Writer().WriteLine(shapeString);

        return Identity;
    }

    /// <summary>
    /// Unlike most writers here it takes no new id: headerId must already have been reserved, and
    /// the line is written under it.
    /// </summary>
    private void Write_Shape_Representation_for_Defining_Blocks(int headerId, int nameId, int itemId, linearUnitsType linU, angularUnitsType angU)
    {
        string advDataRep = LocalizedStrings.GetString(-478826616) + Convert.ToString(headerId) + LocalizedStrings.GetString(-478819532);

        int groupID = -1;

        groupID = UnitsReportWriter.WriteUnitRecord(linU, angU);

        string tagedString = string.Empty;

        tagedString = string.Format(LocalizedStrings.GetString(-478843884), nameId, itemId, groupID);

        advDataRep += tagedString;

        Writer().WriteLine(advDataRep);
    }

    /// <summary>
    /// Like the single-item overload, but each id gets the prefix and ids are joined by the
    /// separator with nothing after the last; for example, ids 5 and 7 give prefix 5, separator,
    /// prefix 7. An empty list gives empty item text.
    /// </summary>
    private void Write_Shape_Representation_for_Defining_Blocks(int headerId, int nameId, List<int> idlist, linearUnitsType linU, angularUnitsType angU)
    {
        string items = string.Empty;

        int i;

        string item;

        for (i = 0; i < idlist.Count; i++)
        {
            item = string.Empty;

            if (idlist.Count == 1 || i == idlist.Count - 1)
                item = LocalizedStrings.GetString(-478826616) + Convert.ToString(idlist[i]);
            else
                item = LocalizedStrings.GetString(-478826616) + Convert.ToString(idlist[i]) + LocalizedStrings.GetString(-478815429);

            items += item;
        }

        string advDataRep = LocalizedStrings.GetString(-478826616) + Convert.ToString(headerId) + LocalizedStrings.GetString(-478819532);

        int groupID = -1;

        groupID = UnitsReportWriter.WriteUnitRecord(linU, angU);

        string tagedString = string.Empty;

        tagedString = string.Format(LocalizedStrings.GetString(-478843819), nameId, items, groupID);

        advDataRep += tagedString;

        Writer().WriteLine(advDataRep);
    }

    /// <summary>
    /// Writes an axis placement from a point and two directions and returns its id.
    /// </summary>
    private int WriteAxisPlacement(double[] point, double[] axis, double[] refDir)
    {
        string placementString, idlis_;

        // The point and both directions are written first, so the placement's id is the largest of
        // the four.
        int pointId = CartesianPoint.WritePoint(point);

        int axisId = 0;

        WriteDirection(axis, ref axisId);

        int refDirId = 0;

        WriteDirection(refDir, ref refDirId);

        placementString = string.Empty;

        int Identity = AppendNamedLine(LocalizedStrings.GetString(-478846252), ref placementString);

        List<int> placementIds = new List<int>();

        placementIds.Add(pointId);
        placementIds.Add(axisId);
        placementIds.Add(refDirId);

        idlis_ = string.Empty;

        ListFormatter.FormatIdList(placementIds, ref idlis_);

        // Drops the first and last character of the formatted list before adding it to the line;
        // the formatted list must have at least two characters or Remove throws.
        idlis_ = idlis_.Remove(0, 1);

        string temp = idlis_;

        idlis_ = temp.Remove(temp.Length - 1, 1);

        placementString += idlis_;

        placementString += ListFormatter.LineEnd;

        Writer().WriteLine(placementString);

        return Identity;
    }

    /// <summary>
    /// values needs at least three elements, and the id comes from the shared counter. Invariant
    /// culture keeps the decimal separator independent of the machine's locale.
    /// </summary>
    private void WriteDirection(double[] values, ref int id)
    {
        double x = values[0];
        double y = values[1];
        double z = values[2];

        id = NextId();

        string numberFormat = LocalizedStrings.GetString(-478867609);

        string direction = string.Format(LocalizedStrings.GetString(-478846643), id,
            x.ToString(numberFormat, CultureInfo.InvariantCulture.NumberFormat),
            y.ToString(numberFormat, CultureInfo.InvariantCulture.NumberFormat),
            z.ToString(numberFormat, CultureInfo.InvariantCulture.NumberFormat));

        Writer().WriteLine(direction);
    }

    /// <summary>
    /// Return int ID of the written transformation between two placements.
    /// </summary>
    private int Write_Block(int identitySerialNumber, int planeData)
    {
        // Writes one record under a new id with the second placement ahead of the first in the
        // text; Write_Define_Blocks uses the returned id as the transformation id.
        int itemDefId = -1;

        StreamWriter streamWriter = Writer();

        itemDefId = NextId();

        string dateString1 = string.Format(LocalizedStrings.GetString(-478843797), itemDefId, planeData, identitySerialNumber);

        streamWriter.WriteLine(dateString1);

        return itemDefId;
    }

    /// <summary>
    /// Returns the name unchanged, so block references match block NameIDs exactly, case included.
    /// </summary>
    private string GetName(string blockRefName)
    {
        return blockRefName;
    }

    /// <summary>
    /// Writes the Footer fo Step file. 
    /// </summary>
    /// <param name="styledIds">ids of the styled items</param>
    /// <param name="anno">merge list unit</param>
    private void WriteFooter(List<int> styledIds, ref int anno)
    {
        // Writes nothing when there are no styled items; anno must already be set by the caller.
        StreamWriter streamWriter = Writer();

        if (styledIds.Count > 0)
        {
            string idlis_ = string.Empty;
            string footer = string.Empty;
            string linoutput = string.Empty;

            ListFormatter.FormatIdSet(styledIds, ref idlis_);

            AppendNamedLine(LocalizedStrings.GetString(-478868005), ref footer);

            linoutput = string.Format(LocalizedStrings.GetString(-478843478), idlis_, anno);

            footer += linoutput;

            footer += ListFormatter.LineEnd;

            streamWriter.WriteLine(footer);
        }
    }

    /// <summary>
    /// Writes the Faces and Surfaces entities to the step file.
    /// </summary>
    /// <param name="linU">The value for plane unit</param>
    /// <param name="angU">The value for plane angle</param>
    /// <param name="workUnit">Object to access the progress properties</param>
    private void WriteFacesAndSurface(linearUnitsType linU, angularUnitsType angU, WorkUnit workUnit, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
    {
        // Writes the surface records through WriteHeader, then a list pair record of their ids
        // with an empty second list, then the footer. WriteListPairRecord fills anno, and only
        // then does WriteFooter use it.
        if (stepSurfacesList == null || stepSurfacesList.Count < 1) return;

        List<int> styledIds = new List<int>();

        List<int> uid = new List<int>();

        List<int> surfacePlus = new List<int>();

        int anno = -1;

        //For Writes the Header required by the file
        WriteHeader(ref uid, ref styledIds, workUnit, backgroundWorker1, e);

        representationId = UnitsReportWriter.WriteListPairRecord(uid, surfacePlus, ref anno, linU, angU);

        //write a the remaing footer for file
        WriteFooter(styledIds, ref anno);
    }

    /// <summary>
    /// Writes the surfaces of the Step file. 
    /// </summary>
    /// <param name="itemsUnit">uId of items</param>
    /// <param name="styledIds">uId of the styled items</param>
    /// <param name="workUnit">Object to access the progress properties</param>
    private void WriteHeader(ref List<int> itemsUnit, ref List<int> styledIds, WorkUnit workUnit, BackgroundWorker backgroundWorker1, DoWorkEventArgs e)
    {
        StepSurface SS;

        int counter;

        string groupString, cartesiansurfacequery;

        StreamWriter streamWriter = Writer();

        int count = stepSurfacesList.Count;

        for (counter = 0; counter < count; counter++)
        {
            SS = stepSurfacesList[counter];

            int ControlPointId = 0;

            LoadListofControlPointToFile(ref ControlPointId, SS);

            cartesiansurfacequery = string.Empty;

            int condata = AppendNamedLine(LocalizedStrings.GetString(-478844383), ref cartesiansurfacequery);

            string header2 = LocalizedStrings.GetString(-478844352) + Convert.ToString(ControlPointId);
            string outstring = string.Format(LocalizedStrings.GetString(-478844297), header2, ControlPointId);

            if (SS.color[0] != -1d)
            {
                int colorId = LayerTable.WriteColor(SS.color);

                int styledId = Assign_ControlPoint_for_EntitesSoided(ref colorId, ref condata);

                styledIds.Add(styledId);
            }

            // A group record is written for each surface only when no entity groups were given; it
            // refers to the surface id reserved just above, before the surface line itself is
            // written.
            if (SS.Owner != null && SS.Owner.Group != null && currentEntitiesList.Count == 0)
            {
                string linoutput = string.Empty;

                EntityGroup group = SS.Owner.Group;

                groupString = string.Empty;

                AppendNamedLine(LocalizedStrings.GetString(-478842565), ref groupString);

                linoutput = string.Format(LocalizedStrings.GetString(-478843429), group.Name, group.Description, condata);

                groupString += linoutput;

                groupString += ListFormatter.LineEnd;

                streamWriter.WriteLine(groupString);
            }

            cartesiansurfacequery += outstring;

            streamWriter.WriteLine(cartesiansurfacequery);

            itemsUnit.Add(condata);

            workUnit.UpdateProgress(counter + 1, count, ((WriteFileAsync)workUnit).SavingText, backgroundWorker1, false);

            // If the cancellation flag is set then clean up and return.
            if (backgroundWorker1 != null && backgroundWorker1.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }
    }

    private int Assign_ControlPoint_for_EntitesSoided(ref int colorId, ref int itemId)
    {
        StreamWriter streamWriter = Writer();

        // Returns 0 and writes nothing when there is no writer; the ref parameters are only read.
        if (streamWriter == null)
            return 0;

        string linoutput = string.Empty;

        string styledString = string.Empty;

        int Identity = AppendNamedLine(LocalizedStrings.GetString(-478868214), ref styledString);

        linoutput = string.Format(LocalizedStrings.GetString(-478868192), colorId, itemId);

        styledString += linoutput;

        styledString += ListFormatter.LineEnd;

        streamWriter.WriteLine(styledString);

        return Identity;
    }

    /// <summary>
    /// Writes two records per surface: SS writes its control points and returns their id, then a
    /// list record wraps that id, and ControlPointId receives the list record's id.
    /// </summary>
    private void LoadListofControlPointToFile(
        ref int ControlPointId,
        StepSurface SS
        )
    {
        List<int> uid = new List<int>();

        int controlPointsId = 0;

        SS.WriteControlPoints(ref controlPointsId);

        uid.Add(controlPointsId);

        string queryString = string.Empty;

        ControlPointId = AppendNamedLine(LocalizedStrings.GetString(-478843406), ref queryString);

        string idlist_ = string.Empty;

        ListFormatter.FormatIdList(uid, ref idlist_);

        queryString += idlist_;

        queryString += ListFormatter.LineEnd;

        Writer().WriteLine(queryString);
    }

    /// <summary>
    /// Assigns the next id and returns it, the output gets the start of its line.
    /// </summary>
    internal static int AppendNamedLine(string entityName, ref string output)
    {
        // For example, with the counter at 11 it returns 11, leaves the counter at 12, and sets
        // output to the prefix string, 11, the separator string and entityName; the caller appends
        // the rest of the record and writes the line.
        int id = NextId();

        string header = LocalizedStrings.GetString(-478826616) + Convert.ToString(id) + LocalizedStrings.GetString(-478819532);

        string name = entityName;

        output = header + name;

        return id;
    }

    /// <summary>
    /// Post-increment: returns the current value and then advances it. It is static, so all
    /// instances and callers share one sequence, and the constructor does not reset it.
    /// </summary>
    internal static int NextId()
    {
        return nextEntityNum++;
    }

    private Boolean checkParameters()
    {
        if (writer == null)
        {
            errorMessage = LocalizedStrings.GetString(-478843415);
            return false;
        }

        // The constructor sets currentEntitiesList to an empty list, so this branch is taken only
        // if SetBlocks was given null for it and every other list was left unset.
        if (stepBlocksList == null
            && stepCurvesList == null
            && stepPointCloudsList == null
            && stepSurfacesList == null
            && stepEntitiesList == null
            && currentEntitiesList == null
            )
        {
            errorMessage = LocalizedStrings.GetString(-478843623);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the header of the step file.
    /// </summary>
    /// <param name="path">The path where we need to save the file</param>
    /// <param name="header1">The Header of the Step file</param>
    /// <param name="sha_byte_schema">The Header of the Step file for creation.</param>
    private void WriteSTEPHeaders(string path, string header1, String sha_byte_schema)
    {
        // The full path stored by the constructor is passed along with the path argument.
        LogWriter.WriteHeader(fullFileName, path, header1, sha_byte_schema);
    }

    /// <summary>
    /// LinkAssembly later reads hashtableRegisteredShapes using the header ids passed here, so this
    /// call must run for both ends of a link first; productId keeps only the latest result.
    /// </summary>
    private void RegisterShapeRepresentation(int headerId, string Name)
    {
        productId = IdRegistry.Register(Name, headerId, ref hashtableRegisteredShapes);

        IdRegistry.Register(productId, headerId);
    }

    /// <summary>
    /// Returns the static writer shared by every instance; each constructor call replaces it.
    /// </summary>
    internal static StreamWriter Writer()
    {
        return writer;
    }

    /// <summary>
    /// On a miss TryGetValue sets id to 0, so the caller's previous value is lost even when false
    /// is returned.
    /// </summary>
    internal static bool TryGetSolidId(int key, ref int id)
    {
        if (solidIdMap.TryGetValue(key, out id))
            return true;

        return false;
    }

    /// <summary>
    /// Same lookup as TryGetSolidId for faces; on a miss id also becomes 0.
    /// </summary>
    internal static bool TryGetFaceId(int key, ref int id)
    {
        if (faceIdMap.TryGetValue(key, out id))
            return true;

        return false;
    }
}
