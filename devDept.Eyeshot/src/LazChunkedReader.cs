/*
 * Reads point records from a stream by running one item reader per declared item. Records are
 * either fixed-size or, when a decoder was set up, read in chunks located through a chunk table.
 * Open builds the item readers and sums their sizes, SetStream attaches the stream to every reader
 * and records where points start, and Close detaches the stream. In chunked mode, ReadPoint counts
 * points per chunk and starts a new chunk when the count reaches chunkSize. SeekPoint uses
 * chunkStarts and, for chunks of varying length, the running totals in chunkTotals to jump to a
 * chunk, then reads and discards points up to the target. Read errors are caught, turned into a
 * false result, and their text is kept for GetError.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class LazChunkedReader
{
    private Stream stream;

    private uint itemCount;

    private acm[] readers;

    /// <summary>
    /// One reader per item, in item order. readers points to this array in plain mode and is set to
    /// null whenever a chunk starts.
    /// </summary>
    private acm[] itemReaders;

    private acm[] compressedReaders;

    private agc decoder;

    /// <summary>
    /// Open sets this to uint.MaxValue. ReadChunkTable builds chunkTotals only while it still holds
    /// that value, and SeekPoint and ReadPoint then replace it with the current chunk's length
    /// taken from those totals; a value other than uint.MaxValue is used as the number of points
    /// per chunk.
    /// </summary>
    private uint chunkSize;

    /// <summary>
    /// Points read in the current chunk; when it equals chunkSize, the next ReadPoint starts a new
    /// chunk.
    /// </summary>
    private uint chunkPointCount;

    private uint currentChunk;

    /// <summary>
    /// uint.MaxValue makes StartChunk read the chunk table first.
    /// </summary>
    private uint numberChunks;

    /// <summary>
    /// Number of entries in chunkStarts; chunks at or past this index have no recorded start.
    /// </summary>
    private uint tabledChunks;

    private List<long> chunkStarts;

    /// <summary>
    /// Running point totals with one entry more than there are chunks; entry i is the number of
    /// points before chunk i.
    /// </summary>
    private uint[] chunkTotals;

    /// <summary>
    /// Stream offset of the first point in plain mode, or of the current chunk in chunked mode,
    /// where 0 means no chunk has started yet.
    /// </summary>
    private long pointStart;

    private uint pointSize;

    private string lastError;

    /// <summary>
    /// Scratch record into which SeekPoint reads the points it skips.
    /// </summary>
    private rz seekPoint = new rz();

    public LazChunkedReader()
    {
        this.pointSize = 0u;
        this.stream = null;
        this.itemCount = 0u;
        this.readers = null;
        this.itemReaders = null;
        this.compressedReaders = null;
        this.decoder = null;
        this.chunkSize = 4294967295u;
        this.chunkPointCount = 0u;
        this.currentChunk = 0u;
        this.numberChunks = 0u;
        this.tabledChunks = 0u;
        this.chunkTotals = null;
        this.chunkStarts = null;
        this.pointStart = 0L;
        this.lastError = null;
    }

    /// <summary>
    /// When zip is given, count must equal its dat and items must be the very same array instance
    /// as its dau. A non-zero dak asks for the decoder, which also requires dal to be 0. Each item
    /// type picks its reader and adds its fft size to pointSize; sizes 20 and 8 give 28. An unknown
    /// type returns false. The result is true only when no decoder was created.
    /// </summary>
    public bool Open(uint count, zb[] items, mu zip)
    {
        if (zip != null)
        {
            if (count != zip.dat)
            {
                return false;
            }
            if (items != zip.dau)
            {
                return false;
            }
        }
        this.decoder = null;
        if (zip != null && zip.dak != 0)
        {
            ushort dal = zip.dal;
            if (dal != 0)
            {
                return false;
            }
            this.decoder = new agc();
        }
        this.readers = null;
        this.itemCount = count;
        this.chunkSize = 4294967295u;
        this.itemReaders = new acm[(ulong)this.itemCount];
        for (int i = 0; i < (int)this.itemCount; i++)
        {
            switch (items[i].ffs)
            {
                case zb.zc.POINT10:
                    this.itemReaders[i] = new vg();
                    break;
                case zb.zc.GPSTIME11:
                    this.itemReaders[i] = new lt();
                    break;
                case zb.zc.RGB12:
                    this.itemReaders[i] = new py();
                    break;
                case zb.zc.WAVEPACKET13:
                    this.itemReaders[i] = new acu();
                    break;
                case zb.zc.BYTE:
                    this.itemReaders[i] = new gz(items[i].fft);
                    break;
                case zb.zc.RGBNIR14:
                    this.itemReaders[i] = new zk();
                    break;
                default:
                    return false;
            }
            this.pointSize += items[i].fft;
        }
        return this.decoder == null;
    }

    public bool SetStream(Stream input)
    {
        if (input == null)
        {
            return false;
        }
        this.stream = input;
        for (int i = 0; i < (int)this.itemCount; i++)
        {
            ((ak)this.itemReaders[i]).aqg(input);
        }
        // In chunked mode the point count is set to chunkSize so the first ReadPoint starts a
        // chunk, and pointStart 0 marks that none has started. In plain mode, points begin at the
        // current stream position and the item readers are used directly.
        if (this.decoder != null)
        {
            this.chunkPointCount = this.chunkSize;
            this.pointStart = 0L;
            this.readers = null;
        }
        else
        {
            this.pointStart = input.Position;
            this.readers = this.itemReaders;
        }
        return true;
    }

    /// <summary>
    /// current is the caller's present point index and target the wanted one. The method returns
    /// false only for streams that cannot seek.
    /// </summary>
    public bool SeekPoint(uint current, uint target)
    {
        if (!this.stream.CanSeek)
        {
            return false;
        }
        uint num = 0u;
        if (this.decoder != null)
        {
            // Starts the first chunk so that pointStart and, when required, the chunk table are
            // set up before chunkStarts is consulted.
            if (this.pointStart == 0L)
            {
                this.StartChunk();
                this.chunkPointCount = 0u;
            }
            if (this.chunkStarts != null)
            {
                uint chunk;
                if (this.chunkTotals != null)
                {
                    // For variable chunks, totals 0, 50000, 80000 and target 60000 give chunk 1,
                    // chunkSize 30000 and 10000 points to skip.
                    chunk = this.FindChunk(target, 0u, this.numberChunks);
                    this.chunkSize = this.chunkTotals[chunk + 1u] - this.chunkTotals[chunk];
                    num = target - this.chunkTotals[chunk];
                }
                else
                {
                    // For fixed chunks, chunkSize 50000 and target 120000 give chunk 2 and 20000
                    // points to skip.
                    chunk = target / this.chunkSize;
                    num = target % this.chunkSize;
                }
                if (chunk < this.tabledChunks)
                {
                    // Moving to a different chunk, or backwards, resets the decoder and restarts
                    // at the chunk's recorded start. Moving forward inside the current chunk only
                    // skips target - current points.
                    if (this.currentChunk != chunk || current > target)
                    {
                        this.decoder.gqq();
                        this.currentChunk = chunk;
                        this.stream.Seek(this.chunkStarts[(int)this.currentChunk], SeekOrigin.Begin);
                        this.StartChunk();
                        this.chunkPointCount = 0u;
                    }
                    else
                    {
                        num = target - current;
                    }
                }
                else
                {
                    // The target chunk has no recorded start, so reading restarts from the last
                    // recorded one unless already past it. Whole chunks are then skipped, minus
                    // the points already read: with currentChunk 3, chunk 5, chunkSize 100,
                    // chunkPointCount 0 and num 20, num becomes 220.
                    if (this.currentChunk < this.tabledChunks - 1u)
                    {
                        this.decoder.gqq();
                        this.currentChunk = this.tabledChunks - 1u;
                        this.stream.Seek(this.chunkStarts[(int)this.currentChunk], SeekOrigin.Begin);
                        this.StartChunk();
                        this.chunkPointCount = 0u;
                    }
                    num += this.chunkSize * (chunk - this.currentChunk) - this.chunkPointCount;
                }
            }
            else
            {
                // Without a chunk table, going back restarts from pointStart and skips target
                // points, going forward skips the difference, and equal indices skip nothing.
                if (current > target)
                {
                    this.decoder.gqq();
                    this.stream.Seek(this.pointStart, SeekOrigin.Begin);
                    this.StartChunk();
                    num = target;
                }
                else
                {
                    if (current < target)
                    {
                        num = target - current;
                    }
                }
            }
            // Runs num times, decoding each skipped point into seekPoint.
            while (0u < num--)
            {
                this.ReadPoint(this.seekPoint);
            }
        }
        else
        {
            if (current != target)
            {
                // Plain records are fixed-size, so the offset follows directly: pointStart 1000,
                // pointSize 28 and target 5 give 1140.
                this.stream.Seek(this.pointStart + (long)this.pointSize * target, SeekOrigin.Begin);
            }
        }
        return true;
    }

    public bool ReadPoint(rz point)
    {
        try
        {
            if (this.decoder != null)
            {
                if (this.chunkPointCount == this.chunkSize)
                {
                    // pointStart 0 means this is the first chunk, so there is no previous chunk to
                    // close.
                    if (this.pointStart != 0L)
                    {
                        this.decoder.gqq();
                        this.currentChunk += 1u;
                        if (this.currentChunk < this.tabledChunks)
                        {
                            long position = this.stream.Position;
                            // A recorded start must equal where the previous chunk's data ended.
                            // On a mismatch, currentChunk is restored and an exception is thrown,
                            // which the general catch below reports.
                            if (this.chunkStarts[(int)this.currentChunk] != position)
                            {
                                this.currentChunk -= 1u;
                                throw new Exception("LASpoint::read_v14 (3)");
                            }
                        }
                    }
                    this.StartChunk();
                    // Reading past the last recorded chunk appends that chunk's start, so the
                    // table grows during sequential reading.
                    if (this.tabledChunks == this.currentChunk)
                    {
                        if (this.tabledChunks == 0u && this.chunkStarts == null)
                        {
                            this.chunkStarts = new List<long>();
                        }
                        this.chunkStarts.Add(this.pointStart);
                        this.numberChunks += 1u;
                        this.tabledChunks += 1u;
                    }
                    else
                    {
                        if (this.chunkTotals != null)
                        {
                            this.chunkSize = this.chunkTotals[this.currentChunk + 1u] - this.chunkTotals[this.currentChunk];
                        }
                    }
                    this.chunkPointCount = 0u;
                }
                this.chunkPointCount += 1u;
                if (this.readers != null)
                {
                    for (int i = 0; i < (int)this.itemCount; i++)
                    {
                        this.readers[i].__nfa19f9fdc0639d34bd98c1c6(point);
                    }
                }
            }
            else
            {
                for (int j = 0; j < (int)this.itemCount; j++)
                {
                    this.readers[j].__nfa19f9fdc0639d34bd98c1c6(point);
                }
            }
            return true;
        }
        catch (EndOfStreamException)
        {
            if (this.decoder != null)
            {
                this.lastError = "(read v1.4 EOF chunk " + this.currentChunk;
            }
            else
            {
                this.lastError = "EOF";
            }
            return false;
        }
        catch
        {
            // If a later recorded chunk exists, the stream jumps to it and chunkPointCount is set
            // to chunkSize, so the next call starts that chunk and skips the rest of the failed
            // one.
            this.lastError = string.Format("failed to read point {0} of {1} total points", this.currentChunk, this.tabledChunks);
            if (this.currentChunk + 1u < this.tabledChunks)
            {
                this.stream.Seek(this.chunkStarts[(int)this.currentChunk + 1], SeekOrigin.Begin);
                this.chunkPointCount = this.chunkSize;
            }
        }
        return false;
    }

    public bool Close()
    {
        // Resets the decoder only when readers is the same reference as compressedReaders and a
        // decoder exists.
        if (this.readers == this.compressedReaders && this.decoder != null)
        {
            this.decoder.gqq();
        }
        this.stream = null;
        return true;
    }

    public string GetError()
    {
        return this.lastError;
    }

    /// <summary>
    /// Reads the chunk table first when numberChunks is uint.MaxValue, selecting chunk 0 and, for
    /// variable chunks, its length chunkTotals[1]. It then records the current stream position as
    /// the chunk start and clears readers. Returns false only when reading the table fails.
    /// </summary>
    private bool StartChunk()
    {
        if (this.numberChunks == 4294967295u)
        {
            if (!this.ReadChunkTable())
            {
                return false;
            }
            this.currentChunk = 0u;
            if (this.chunkTotals != null)
            {
                this.chunkSize = this.chunkTotals[1];
            }
        }
        this.pointStart = this.stream.Position;
        this.readers = null;
        return true;
    }

    private bool ReadChunkTable()
    {
        // The 8 bytes at the current position hold the table offset. position, the offset just
        // after them, is where chunk 0 begins and where the stream is returned at the end.
        byte[] array = new byte[8];
        try
        {
            if (this.stream.Read(array, 0, 8) != 8)
            {
                throw new EndOfStreamException();
            }
        }
        catch
        {
            return false;
        }
        long tableOffset = BitConverter.ToInt64(array, 0);
        long position = this.stream.Position;
        // An offset pointing back at those 8 bytes means there is no table. With fixed chunks, one
        // chunk starting at position is recorded and later starts are appended while reading;
        // variable chunks cannot proceed.
        if (tableOffset + 8L == position)
        {
            if (this.chunkSize == 4294967295u)
            {
                return false;
            }
            this.numberChunks = 0u;
            this.chunkStarts = new List<long>();
            this.chunkStarts.Add(position);
            this.numberChunks += 1u;
            this.tabledChunks = 1u;
            return true;
        }
        else
        {
            // On a stream that cannot seek, the table cannot be fetched. Fixed chunks continue
            // with an empty table and numberChunks uint.MaxValue - 1, while variable chunks fail.
            if (!this.stream.CanSeek)
            {
                if (this.chunkSize == 4294967295u)
                {
                    return false;
                }
                this.numberChunks = 4294967294u;
                this.tabledChunks = 0u;
                return true;
            }
            else
            {
                // An offset of -1 means the real offset is stored in the last 8 bytes of the
                // stream; a Seek result of 0 there means the stream is only 8 bytes long.
                if (tableOffset == -1L)
                {
                    if (this.stream.Seek(-8L, SeekOrigin.End) == 0L)
                    {
                        return false;
                    }
                    try
                    {
                        if (this.stream.Read(array, 0, 8) != 8)
                        {
                            throw new EndOfStreamException();
                        }
                    }
                    catch
                    {
                        return false;
                    }
                    tableOffset = BitConverter.ToInt64(array, 0);
                }
                try
                {
                    this.stream.Seek(tableOffset, SeekOrigin.Begin);
                    this.stream.Read(array, 0, 8);
                    // The table header is a 32-bit version that must be 0, followed by a 32-bit
                    // chunk count that cannot exceed the number of bytes between position and the
                    // table.
                    uint version = BitConverter.ToUInt32(array, 0);
                    if (version != 0u)
                    {
                        throw new Exception();
                    }
                    uint chunkCount = BitConverter.ToUInt32(array, 4);
                    if ((long)chunkCount > tableOffset - position)
                    {
                        throw new Exception();
                    }
                    this.numberChunks = chunkCount;
                    this.chunkTotals = null;
                    this.chunkStarts = null;
                    if (this.chunkSize == 4294967295u)
                    {
                        this.chunkTotals = new uint[(ulong)(this.numberChunks + 1u)];
                        this.chunkTotals[0] = 0u;
                    }
                    this.chunkStarts = new List<long>();
                    this.chunkStarts.Add(position);
                    this.tabledChunks = 1u;
                    if (this.numberChunks > 0u)
                    {
                        this.decoder.gqq(this.stream);
                        pp pp = new pp(this.decoder, 32u, 2u, 8u, 0u);
                        pp.dpy();
                        // Each entry is read through pp.dpx, given the previous raw entry and
                        // context 0 for totals or 1 for starts.
                        for (int i = 1; i <= (int)this.numberChunks; i++)
                        {
                            if (this.chunkSize == 4294967295u)
                            {
                                this.chunkTotals[i] = (uint)pp.dpx((i > 1) ? ((int)this.chunkTotals[i - 1]) : 0, 0u);
                            }
                            this.chunkStarts.Add((long)pp.dpx((i > 1) ? ((int)this.chunkStarts[i - 1]) : 0, 1u));
                            this.tabledChunks += 1u;
                        }
                        this.decoder.gqq();
                        // Converts per-chunk values into running sums. Counts 50000 and 30000
                        // become totals 0, 50000, 80000; sizes 400 and 350 after position 1000
                        // become starts 1000, 1400, 1750.
                        for (int j = 1; j <= (int)this.numberChunks; j++)
                        {
                            if (this.chunkSize == 4294967295u)
                            {
                                this.chunkTotals[j] += this.chunkTotals[j - 1];
                            }
                            this.chunkStarts[j] += this.chunkStarts[j - 1];
                        }
                    }
                }
                catch
                {
                    // On failure the totals are dropped and variable chunks fail. Otherwise the
                    // table is reduced to one chunk at position if numberChunks is still
                    // uint.MaxValue, or the starts read so far are summed.
                    this.chunkTotals = null;
                    if (this.chunkSize == 4294967295u)
                    {
                        return false;
                    }
                    if (this.numberChunks == 4294967295u)
                    {
                        this.numberChunks = 0u;
                        this.chunkStarts = new List<long>();
                        this.chunkStarts.Add(position);
                        this.numberChunks += 1u;
                        this.tabledChunks = 1u;
                    }
                    else
                    {
                        for (int k = 1; k < (int)this.tabledChunks; k++)
                        {
                            this.chunkStarts[k] += this.chunkStarts[k - 1];
                        }
                    }
                }
                // Returns to position so point reading continues after the offset field; the
                // result is false only if that Seek returns 0.
                return this.stream.Seek(position, SeekOrigin.Begin) != 0L;
            }
        }
    }

    /// <summary>
    /// Binary search over chunkTotals in [low, high) for the last index whose total is at most
    /// target. With totals 0, 50000, 80000 and target 60000, it checks middle 1, narrows to [1, 2)
    /// and returns 1. It assumes chunkTotals[low] &lt;= target.
    /// </summary>
    private uint FindChunk(uint target, uint low, uint high)
    {
        if (low + 1u == high)
        {
            return low;
        }
        uint middle = (low + high) / 2u;
        if (target >= this.chunkTotals[middle])
        {
            return this.FindChunk(target, middle, high);
        }
        return this.FindChunk(target, low, middle);
    }
}
