/*
 * Reads and writes a binary file in the app's persistent data folder, one field at a time, through
 * a single FileStream that stays open until Close. The endian and signed settings are shared
 * state: they decide how each later 16- and 32-bit value is assembled and sign-extended. If the
 * constructor cannot open the file, every method becomes a no-op that returns 0 or an empty
 * string. Strings are stored either as raw UTF-8 bytes or behind a one-byte length prefix, with an
 * optional per-character shift cipher.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Boo.Lang;

[Serializable()]
public class BinaryFile
{

private bool			isOk;
private FileStream		fs;
private bool			signed;
/// <summary>
/// Only the value 1 selects big-endian in the word methods; any other value, including the
/// constructor's 2, gives little-endian.
/// </summary>
private int			   endian;

public BinaryFile(string fName)
{
	// 0 means LE
	// 1 means BE
	endian = 2;
	isOk = true;

	try
	{
		// OpenOrCreate keeps existing content and starts at position 0, so writes overwrite in
		// place rather than appending.
		fs = new FileStream(Application.persistentDataPath + "/" + fName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
	}
	catch(Exception )
	{
		isOk = false;
	}
}

public virtual void setEndian(int newEndian)
{
	endian = newEndian;
}

public virtual int getEndian()
{
	return endian;
}

public virtual void setSigned(bool sgn)
{
	signed = sgn;
}

public virtual bool getSigned()
{
	return signed;
}

public virtual long Size()
{
    if (isOk)
        return fs.Length;
    else
        return 0L;
}



public virtual void setPos(long tPos)
{
    if (isOk)
        fs.Position = tPos;
}

public virtual long getPos()
{
    if (isOk)
        return fs.Position;
    else
        return 0L;
}

public virtual string readFixedString(int length)
{
	string		tString = string.Empty;
    byte[] b;
	int		nread;
    
	if (isOk)
	{
		try
		{
            b = new byte[length];
            // A short read still advances the position, but the method then returns an empty
            // string.
            nread = fs.Read(b, 0, length);

           if (nread == length)
            {
                tString = System.Text.Encoding.UTF8.GetString(b);
             }
		}
		catch(Exception )
		{
		}
	}


	return tString;
}


public virtual void writeFixedString(string tString)
{
    if (isOk)
    {
        try
	 	{
            byte[] b;
            b = System.Text.Encoding.UTF8.GetBytes(tString);
            // No length is written, so the reader must already know the byte count.
            fs.Write(b, 0, b.Length);
		   }
        catch (Exception )
		{
		}
	}
}

public virtual string readPrefixString()
{
    string ts = string.Empty;
    byte l;
    
    if(isOk)
    {
        l = this.readUnsignedByte();

        // The length prefix is one byte, so a stored string can hold at most 255 UTF-8 bytes.
        ts = readFixedString((int)l);
    }

    return ts;
}

public virtual string readEncryptString()
{
    string ts = string.Empty;
    byte l;

    if(isOk)
    {
        l = this.readUnsignedByte();

        ts = decryptString(readFixedString((int)l));
    }

    return ts;
}

public virtual void writePrefixString(string tString)
{

    if(isOk)
    {
        // The prefix holds the byte count, not the character count. Longer strings wrap when cast
        // to byte (300 becomes 44), so callers must keep strings within 255 bytes.
        this.writeUnsignedByte((byte)System.Text.Encoding.UTF8.GetByteCount(tString));
        this.writeFixedString(tString);
    }

}

public virtual void writeEncryptString(string tString)
{

    if(isOk)
    {
        string es = encryptString(tString);
        // Characters 128 to 255 produced by the shift take two UTF-8 bytes each, so the prefix can
        // exceed the character count.
        this.writeUnsignedByte((byte)System.Text.Encoding.UTF8.GetByteCount(es));
        this.writeFixedString(es);
    }

}

public virtual byte readUnsignedByte()
{
	byte tByte = 0;
	
	
	if(isOk)
	{
		try
		{
			// ReadByte returns -1 at end of file, which Math.Max turns into 0. A read past the end
			// is therefore indistinguishable from a stored zero.
			tByte = (byte)(Math.Max(fs.ReadByte(), 0) & 0xFF);
		}
		catch(Exception )
		{
		}
	}

	
	return tByte;
}

public virtual void writeUnsignedByte(byte tVal)
{

	if(isOk)
	{


		try
		{
			
			fs.WriteByte((byte)(tVal & 0x00FF));
		}
		catch(Exception )
		{
		}
	}
	
}

public virtual byte readByte()
{
	byte tByte = 0;
	
	
	if(isOk)
	{
		try
		{
			if(signed)
				tByte = (byte)Math.Max(fs.ReadByte(), 0);
			else
				tByte = (byte)(Math.Max(fs.ReadByte(), 0) & 0xFF);
		}
		catch(Exception )
		{
		}
	}


	return tByte;
}

public virtual void writeByte(byte tVal)
{

	if(isOk)
	{

		try
		{
			if(signed)
				fs.WriteByte(tVal);
			else
				fs.WriteByte((byte)(tVal & 0x00FF));
		}
		catch(Exception )
		{
		}
	}
	
}

public virtual void writeBytes(byte[] tVal)

{
	int n;

	// Each byte goes through writeByte, so the isOk check and the exception handling apply per
	// byte.
	for(n=0; n<tVal.Length; n++)
		this.writeByte(tVal[n]);
}


public virtual int readWord()
{
	int 	tInt1;
	int 	tInt2;
	int 	tInt = 0;
	
	
	if(isOk)
	{
			tInt1 = this.readUnsignedByte();
			tInt2 = this.readUnsignedByte();
	
			// For example, bytes 0x34 and 0x12 give 0x1234 in little-endian order, or 0x3412 when
			// endian is 1.
			if(endian == 1)
				tInt = (tInt1 << 8) | tInt2;
			else
				tInt = tInt1 | (tInt2 << 8);
	
			if(signed && ((tInt & 0x8000) == 0x8000))
				tInt = 0 - (0x10000 - tInt);

	}
	

	return tInt;
}

public virtual void writeWord(int tVal)
{

	
	if(isOk)
	{
		try
		{
			// Only the low 16 bits are kept, so -2 is written as 0xFE, 0xFF in little-endian
			// order.
			if(endian == 1)
			{
				fs.WriteByte((byte)((tVal & 0xFF00) >> 8));
				fs.WriteByte((byte)((tVal & 0x00FF)));
			}
			else
			{
				fs.WriteByte((byte)((tVal & 0x00FF)));
				fs.WriteByte((byte)((tVal & 0xFF00) >> 8));
			}
		   }
		catch(Exception )
		{
		}
	}
	
}

public virtual long readDWord()
{
	int	tInt1;
	int	tInt2;
	int	tInt3;
	int	tInt4;
	long tInt = 0;
	
	
	if(isOk)
	{
			tInt1 = this.readUnsignedByte();
			tInt2 = this.readUnsignedByte();
			tInt3 = this.readUnsignedByte();
			tInt4 = this.readUnsignedByte();
	
			if(endian == 1)
				tInt = (uint)((tInt1 << 24) | (tInt2 << 16) | (tInt3 << 8) | tInt4);
			else
				tInt = (uint)(tInt1 | (tInt2 << 8) | (tInt3 << 16) | (tInt4 << 24));
	
			if(signed && ((tInt & 0x80000000) == 0x80000000))
				tInt = (int)(0L - (0x100000000L - tInt));

	}


	return tInt;
}

public virtual void writeDWord(long tVal)
{

	
	if(isOk)
	{
		

		try
		{
			if(endian == 1)
			{
				fs.WriteByte((byte)((tVal & 0xFF000000) >> 24));
				fs.WriteByte((byte)((tVal & 0x00FF0000) >> 16));
				fs.WriteByte((byte)((tVal & 0x0000FF00) >> 8));
				fs.WriteByte((byte)((tVal & 0x000000FF)));
			}
			else
			{
				fs.WriteByte((byte)((tVal & 0x000000FF)));
				fs.WriteByte((byte)((tVal & 0x0000FF00) >> 8));
				fs.WriteByte((byte)((tVal & 0x00FF0000) >> 16));
				fs.WriteByte((byte)((tVal & 0xFF000000) >> 24));
			}

		}
		catch(Exception )
		{
		}
	}
	
}

public virtual void Flush() 
 {
	if(isOk)
		fs.Flush();
 }


public virtual void Close() 
{
	if(isOk)
	{
		// Pending writes are flushed before the stream is released.
		fs.Flush();
		fs.Close();
		fs.Dispose();
	}

}


public virtual bool fileOk()
{
    return isOk;
}

private string encryptString(string tString)
{
    string ns = string.Empty;
    int i;
    int n = 0;
    string key;
    int tKey;
    int tInt;

    key = "925163847";
    n = 0;
    // Each character code is raised by the next key digit, and the digits cycle. For example, 'A'
    // (65) plus 9 gives 74.
    for(i=0; i<tString.Length; i++)
    {
        tKey = int.Parse(key.Substring(n, 1));
        
        tInt = (int)tString[i];
        tInt += tKey;

        if(tInt >= 256)
          tInt -= 256;
        ns += char.ToString((char)tInt);
        n++;
        if(n >= key.Length)
            n = 0;
    }
    return ns;
}

private string decryptString(string tString)
{
    string ns = string.Empty;
    int i;
    int n = 0;
    string key;
    int tKey;
    int tInt;

     key = "925163847";
    n = 0;
    for(i=0; i<tString.Length; i++)
    {
        tKey = int.Parse(key.Substring(n, 1));
        
        tInt = (int)tString[i];
        tInt -= tKey;

        // This undoes the encryption wrap: 3 minus 9 is -6, which becomes 250. The round trip
        // holds for character codes 0 to 255.
        if(tInt < 0) 
           tInt = tInt + 256;
        ns += char.ToString((char)tInt);
        n++;
        if(n >= key.Length)
            n = 0;
    }
    return ns;
}

} // CLASS
