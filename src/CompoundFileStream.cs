/*
 * Exposes one compound-file stream, a chain of sectors starting at _startSector, as a seekable
 * Stream with a single cached window. Reads and writes that stay inside one cache-sized block go
 * through _cache, which holds bytes [_cacheStart, _cacheEnd) and is written back by FlushCache
 * when dirty. A range that crosses a block boundary goes straight to the file's ReadChain or
 * WriteChain. The logical length can run ahead of the allocated length, and bytes past the
 * allocated part read as zero. A mini-sector stream that reaches the mini-stream cutoff is moved
 * to regular sectors.
 */
using System;
using System.IO;

#pragma warning disable 1591

internal class CompoundFileStream : StreamBase
{
    /// <summary>
    /// Window aligned to multiples of its own length; null when the stream was created with a cache
    /// size of 0, in which case every read and write goes to the chain.
    /// </summary>
    private byte[] _cache;
    /// <summary>
    /// Set when the window holds bytes not yet in the chain; FlushCache clears it.
    /// </summary>
    private bool _dirty;
    /// <summary>
    /// End of the valid window bytes; LoadCache caps it at _length, and SetLength can move it
    /// forward inside the window.
    /// </summary>
    private int _cacheEnd;
    private int _cacheSize;
    private int _cacheStart;
    private readonly DirectoryEntry _entry;
    /// <summary>
    /// Logical size reported by Length; it may exceed _allocatedLength, the part for which sectors
    /// exist.
    /// </summary>
    private int _length;
    private int _position;
    private int _allocatedLength;
    /// <summary>
    /// Remembered chain position, passed by reference to ReadChain and WriteChain; an index of -1
    /// means none, which EnsureAllocated treats as the chain start.
    /// </summary>
    private int _lastChainIndex;
    private int _lastChainSector;
    private int _sectorSize;
    /// <summary>
    /// -2 here means no chain yet: EnsureAllocated then allocates the first sector, and
    /// MoveToRegularSectors sets it back to -2.
    /// </summary>
    private int _startSector;
    private readonly CompoundFile _file;
    private readonly byte[] _scratch;

    public override bool CanRead
    {
        get
        {
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return true;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return _file.IsWritable();
        }
    }

    public override long Length
    {
        get
        {
            return _length;
        }
    }

    public override long Position
    {
        get
        {
            return _position;
        }
        set
        {
            // The value is truncated to int, as are all offsets in this class.
            _position = (int)value;
        }
    }

    public override void Close()
    {
        // Only a writable file gets its cache and directory entry updated on close.
        if (CanWrite)
        {
            Flush();
        }
    }

    public override void Flush()
    {
        FlushCache();

        if (_entry != null)
        {
            // The entry is set after FlushCache because writing the cache can allocate the first
            // sector and so change _startSector.
            _entry.StartSector = _startSector;
            _entry.Size = _length;
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = 0;

        // Clips count to the bytes left before _length.
        if ((_position + count) > _length)
        {
            count = _length - _position;
        }

        for (; ; )
        {
            // First copies whatever part of the request lies inside the current window.
            int chunk = Math.Min(count - read, _cacheEnd - _position);

            if (chunk > 0 && _position >= _cacheStart)
            {
                Array.Copy(_cache, _position % _cacheSize, buffer, offset + read, chunk);
                _position += chunk;
                read += chunk;
            }

            chunk = count - read;

            if (chunk <= 0)
            {
                break;
            }

            // Reads directly when there is no cache or the rest crosses a block boundary. Example:
            // with a 512-byte cache at 512..1024, position 100 and count 1000, nothing is copied,
            // 100/512 < 1100/512, so bytes 100..511 are read directly. The window is then reloaded
            // at 512 and copied, and the last 76 bytes come from a window loaded at 1024.
            if (_cacheSize == 0 || _position / _cacheSize < (_position + chunk) / _cacheSize)
            {
                // A range that starts before the window and runs into it stops at the window
                // start, so the window's bytes, which may be newer than the chain, come from the
                // cache on the next pass.
                if (_position < _cacheStart && (_position + chunk) > _cacheStart && _cacheEnd > _cacheStart)
                {
                    chunk = _cacheStart - _position;
                }

                // Only the allocated part is in the chain; bytes past it were never written and
                // read as zero, as LoadCache does.
                int available = Math.Max(0, Math.Min(chunk, _allocatedLength - _position));

                if (available > 0)
                {
                    _file.ReadChain(buffer, offset + read, available, _position, _startSector, ref _lastChainSector, ref _lastChainIndex, GetSectorSize());
                }

                Array.Clear(buffer, offset + read + available, chunk - available);
                _position += chunk;

                if ((read += chunk) == count)
                {
                    break;
                }
            }

            // Reached when the rest fits in one block, or after a read cut at the window start:
            // the window is reloaded at the current position and the loop repeats.
            LoadCache();
        }

        return read;
    }

    public override int ReadByte()
    {
        if (Read(_scratch, 0, 1) != 1)
        {
            return -1;
        }

        return _scratch[0];
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        switch (origin)
        {
            case SeekOrigin.Current:
                offset += _position;
                break;

            case SeekOrigin.End:
                offset += _length;
                break;
        }

        Position = offset;
        return _position;
    }

    public override void SetLength(long length)
    {
        int newLength = (int)length;

        // The move happens before _length changes, so only the old content is copied.
        if (GetSectorSize() == _file.GetMiniSectorSize() && newLength >= _file.GetMiniStreamCutoff())
        {
            MoveToRegularSectors();
        }

        _length = newLength;

        // Zeroes newly exposed window bytes up to the sector-rounded new length, capped at the
        // window end. Example: sector size 64, window 0..512, _cacheEnd 100, new length 130: end
        // rounds up to 192, bytes 100..191 are cleared and _cacheEnd becomes 192. Shrinking leaves
        // _cacheEnd unchanged.
        if (_cacheSize > 0)
        {
            int end = ((newLength + GetSectorSize() - 1) / GetSectorSize()) * GetSectorSize();

            if (end > _cacheEnd)
            {
                if ((end - _cacheStart) > _cacheSize)
                {
                    end = _cacheStart + _cacheSize;
                }

                for (int i = _cacheEnd - _cacheStart; i < (end - _cacheStart); i++)
                {
                    _cache[i] = 0;
                }

                _cacheEnd = end;
            }
        }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        int written = 0;

        // Extending first lets SetLength move the stream to regular sectors and widen the window
        // before any byte is placed.
        if ((_position + count) > _length)
        {
            SetLength(_position + count);
        }

        for (; ; )
        {
            int chunk = Math.Min(count - written, _cacheEnd - _position);

            if (chunk > 0 && _position >= _cacheStart)
            {
                Array.Copy(buffer, offset + written, _cache, _position % _cacheSize, chunk);
                _position += chunk;
                written += chunk;
                _dirty = true;
            }

            chunk = count - written;

            if (chunk <= 0)
            {
                break;
            }

            // The same split as Read, except that the window is reloaded only when the rest fits
            // in one block; after a direct write the loop goes on without reloading.
            if (_cacheSize == 0 || _position / _cacheSize < (_position + chunk) / _cacheSize)
            {
                if (_position < _cacheStart && (_position + chunk) > _cacheStart && _cacheEnd > _cacheStart)
                {
                    chunk = _cacheStart - _position;
                }

                // Sectors must exist for the whole range before WriteChain writes into it.
                EnsureAllocated(_position + chunk);
                _file.WriteChain(buffer, offset + written, chunk, _position, _startSector, ref _lastChainSector, ref _lastChainIndex, GetSectorSize());
                _position += chunk;

                if ((written += chunk) == count)
                {
                    break;
                }
            }
            else
            {
                LoadCache();
            }
        }
    }

    /// <summary>
    /// The readers report a short read through ThrowEndOfStream and decode with BitConverter in the
    /// machine's byte order; the writers below always store the low byte first.
    /// </summary>
    internal char ReadChar()
    {
        if (Read(_scratch, 0, 2) != 2)
        {
            CompoundFile.ThrowEndOfStream();
        }

        return BitConverter.ToChar(_scratch, 0);
    }

    internal int ReadInt32()
    {
        if (Read(_scratch, 0, 4) != 4)
        {
            CompoundFile.ThrowEndOfStream();
        }

        return BitConverter.ToInt32(_scratch, 0);
    }

    internal ushort ReadUInt16()
    {
        if (Read(_scratch, 0, 2) != 2)
        {
            CompoundFile.ThrowEndOfStream();
        }

        return BitConverter.ToUInt16(_scratch, 0);
    }

    internal uint ReadUInt32()
    {
        if (Read(_scratch, 0, 4) != 4)
        {
            CompoundFile.ThrowEndOfStream();
        }

        return BitConverter.ToUInt32(_scratch, 0);
    }

    internal void Skip(int count)
    {
        // Only moves the position; nothing is read or checked.
        Position = _position + count;
    }

    internal void WriteChar(char value)
    {
        _scratch[0] = (byte)value;
        _scratch[1] = (byte)((int)value >> 8);
        Write(_scratch, 0, 2);
    }

    internal void WriteInt32(int value)
    {
        _scratch[0] = (byte)value;
        _scratch[1] = (byte)(value >> 8);
        _scratch[2] = (byte)(value >> 16);
        _scratch[3] = (byte)(value >> 24);
        Write(_scratch, 0, 4);
    }

    internal void WriteUInt16(ushort value)
    {
        _scratch[0] = (byte)value;
        _scratch[1] = (byte)(value >> 8);
        Write(_scratch, 0, 2);
    }

    internal void WriteUInt32(uint value)
    {
        _scratch[0] = (byte)value;
        _scratch[1] = (byte)(value >> 8);
        _scratch[2] = (byte)(value >> 16);
        _scratch[3] = (byte)(value >> 24);
        Write(_scratch, 0, 4);
    }

    internal CompoundFileStream(CompoundFile file, DirectoryEntry entry, int startSector, int sectorSize, int length, int cacheSize)
    {
        _entry = entry;
        _file = file;
        _startSector = startSector;
        _sectorSize = sectorSize;
        // Existing content is taken as fully allocated.
        _length = _allocatedLength = length;

        // A negative cache size means one sector, zero means no cache, and a positive size is
        // rounded up to whole sectors: with 512-byte sectors, 1000 becomes 1024.
        if (cacheSize < 0)
        {
            cacheSize = sectorSize;
        }

        if (cacheSize > 0)
        {
            _cacheSize = ((cacheSize + sectorSize - 1) / sectorSize) * sectorSize;

            // On a read-only file the window is cut to the stream length, so it need not be a
            // whole number of sectors.
            if (!file.IsWritable() && _cacheSize > length)
            {
                _cacheSize = length;
            }

            _cache = new byte[_cacheSize];
        }

        _scratch = new byte[4];
        _lastChainIndex = -1;
    }

    internal int GetStartSector()
    {
        return _startSector;
    }

    private int GetSectorSize()
    {
        return _sectorSize;
    }

    private void EnsureAllocated(int length)
    {
        if (length > _allocatedLength)
        {
            // Walks the chain from the remembered position, or from the start, until the sector
            // holding byte length-1, allocating where GetNextSector returns -2. Example: sector
            // size 64 with 100 bytes allocated (2 sectors) and length 200 needs 4 sectors, so the
            // walk runs to index 3. _allocatedLength becomes length even when no sector was added.
            int sectorCount = (length + GetSectorSize() - 1) / GetSectorSize();

            if (sectorCount > ((_allocatedLength + GetSectorSize() - 1) / GetSectorSize()))
            {
                int sector = _lastChainSector;
                int index = _lastChainIndex;

                if (index == -1)
                {
                    sector = _startSector;
                    index = 0;
                }

                if (_startSector == -2)
                {
                    _startSector = _file.AllocateSector(GetSectorSize(), _startSector);
                    sector = _startSector;
                }

                while (sectorCount != (index + 1))
                {
                    int next = _file.GetNextSector(GetSectorSize(), sector);

                    if (next == -2)
                    {
                        next = _file.AllocateSector(GetSectorSize(), sector);
                    }

                    sector = next;
                    index++;
                }
            }

            _allocatedLength = length;
        }
    }

    /// <summary>
    /// With nothing allocated, only the sector size changes and the cache grows to one sector.
    /// Otherwise the content is read into memory, the old chain freed, the stream reset to empty
    /// with no chain, and the data written back through Write. That call to SetLength no longer
    /// passes the mini-sector test, and the old position is restored afterwards.
    /// </summary>
    private void MoveToRegularSectors()
    {
        if (_allocatedLength == 0)
        {
            _sectorSize = _file.GetSectorSize();

            if (_cacheSize > 0 && _cacheSize < GetSectorSize())
            {
                _cache = new byte[_cacheSize = GetSectorSize()];
            }
        }
        else
        {
            FlushCache();

            long position = Position;
            byte[] data = null;

            if (_length > 0)
            {
                data = new byte[_length];
                Position = 0L;
                Read(data, 0, data.Length);
                _file.FreeChain(_startSector);
            }

            _sectorSize = _file.GetSectorSize();
            _length = _allocatedLength = 0;
            _startSector = -2;
            _cacheStart = _cacheEnd = 0;
            _lastChainIndex = -1;

            if (_cacheSize > 0 && _cacheSize < GetSectorSize())
            {
                _cache = new byte[_cacheSize = GetSectorSize()];
            }

            if (data != null)
            {
                _position = 0;
                Write(data, 0, data.Length);
                Position = position;
            }
        }
    }

    /// <summary>
    /// Allocates through the window end, then writes the window's bytes at their stream offset.
    /// </summary>
    private void FlushCache()
    {
        if (_dirty)
        {
            EnsureAllocated(_cacheEnd);
            _file.WriteChain(_cache, 0, _cacheEnd - _cacheStart, _cacheStart, _startSector, ref _lastChainSector, ref _lastChainIndex, GetSectorSize());
            _dirty = false;
        }
    }

    /// <summary>
    /// Flushes first so a dirty window is not lost, then aligns the window around _position and
    /// reads only its allocated part. Example: cache 512, position 1300, length 1400, 1200
    /// allocated: the window is 1024..1400, bytes 1024..1199 are read and 1200..1399 cleared.
    /// </summary>
    private void LoadCache()
    {
        FlushCache();

        _cacheStart = (_position / _cache.Length) * _cache.Length;
        _cacheEnd = _cacheStart + _cache.Length;

        if (_cacheEnd > _length)
        {
            _cacheEnd = _length;
        }

        int available = Math.Min(_cacheEnd, _allocatedLength);

        if (available > _cacheStart)
        {
            _file.ReadChain(_cache, 0, available - _cacheStart, _cacheStart, _startSector, ref _lastChainSector, ref _lastChainIndex, GetSectorSize());
        }

        if (available < _cacheEnd)
        {
            for (int i = Math.Max(_cacheStart, available) - _cacheStart; i < (_cacheEnd - _cacheStart); i++)
            {
                _cache[i] = 0;
            }
        }
    }
}
