/*
 * Packs a four-part version into one uint, one byte per part, with major in the top byte and build
 * in the lowest, so ordering and equality come down to comparing the packed number. Parts are read
 * and written through the int indexer, keyed by the MAJOR to BUILD constants; the array and string
 * constructors, the string conversions and the named properties all go through it.
 */
namespace Bellanor.Core
{
	using System;

	public class Version : IComparable
	{
		uint version;

		public const int MAJOR = 3;
		public const int MINOR = 2;
		public const int RELEASE = 1;
		public const int BUILD = 0;

		public const int SUBVERSION_SIZE = 8;

		/// <summary>
		/// With 8-bit parts, MASK_MAJOR is 0xff000000 and MASK_BUILD 0x000000ff; MASK_NO_BUILD
		/// keeps the top three parts, e.g. for use with Mask when build should not count.
		/// </summary>
		public const uint	MASK_MAJOR = 0xffu << (MAJOR * SUBVERSION_SIZE),
							MASK_MINOR = 0xffu << (MINOR * SUBVERSION_SIZE),
							MASK_RELEASE = 0xffu << (RELEASE * SUBVERSION_SIZE),
							MASK_BUILD = 0xffu << (BUILD * SUBVERSION_SIZE),

							MASK_NO_BUILD = ~MASK_BUILD;

		public static implicit operator Version(uint version)
		{
			return new Version() { version = version };
		}

		public Version()
		{
			version = 0;
		}

		public Version(uint version)
		{
			this.version = version;
		}

		public Version(short[] subversions)
		{
			version = 0;

			if (subversions != null)
			{
				// Element 0 is the major part and each later element moves down one byte; at most
				// four elements are used.
				for (int i = 0; i < subversions.Length && i < 4; i++)
				{
					this[MAJOR - i] = (uint)subversions[i];
				}
			}
		}

		public Version(char[] subversions)
		{
			version = 0;

			if (subversions != null)
			{
				for (int i = 0; i < subversions.Length && i < 4; i++)
				{
					// A char is stored by its numeric code, not parsed as a digit, and like the
					// other arrays only its low 8 bits survive.
					this[MAJOR - i] = subversions[i];
				}
			}
		}

		public Version(byte[] subversions)
		{
			version = 0;

			if (subversions != null)
			{
				for (int i = 0; i < subversions.Length && i < 4; i++)
				{
					this[MAJOR - i] = subversions[i];
				}
			}
		}

		public static explicit operator Version(string versionStr)
		{
			return new Version() { AsString = versionStr };
		}

		public Version(string versionStr)
		{
			AsString = versionStr;
		}

		public override bool Equals(object obj)
		{
			return obj is Version ? version.Equals(((Version)obj).version) : version.Equals(obj);	
		}

		public override int GetHashCode()
		{
			return version.GetHashCode();
		}

		public override string ToString()
		{
			return AsString;
		}

		public string ToString(string format)
		{
			System.Text.StringBuilder strb = new System.Text.StringBuilder(format);

			// Placeholders x, y, z and w become major, minor, release and build, so "vx.y" gives
			// "v1.2" for 1.2.3.4.
			strb.Replace("x", this[MAJOR].ToString());
			strb.Replace("y", this[MINOR].ToString());
			strb.Replace("z", this[RELEASE].ToString());
			strb.Replace("w", this[BUILD].ToString());

			return strb.ToString();
		}

		public int CompareTo(object obj)
		{
			return obj is Version ? version.CompareTo(((Version)obj).version) : version.CompareTo(obj);
		}

		public static bool operator > (Version a, Version b)
		{
			return a.version > b.version;
		}

		public static bool operator <(Version a, Version b)
		{
			return a.version < b.version;
		}

		public static bool operator >=(Version a, Version b)
		{
			return a.version >= b.version;
		}

		public static bool operator <=(Version a, Version b)
		{
			return a.version <= b.version;
		}

		public static bool operator ==(Version a, Version b)
		{
			// Two nulls or the same reference are equal and a single null side is unequal;
			// otherwise the packed values decide.
			return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && !ReferenceEquals(b, null) && a.version == b.version);
		}

		public static bool operator !=(Version a, Version b)
		{
			return !ReferenceEquals(a, b) && (ReferenceEquals(a, null) || ReferenceEquals(b, null) || a.version != b.version);
		}

		public uint this[int index]
		{
			get
			{
				if (index >= 0 && index < 4)
				{
					// Shifts the 0xff mask up by index bytes, keeps those bits and shifts them
					// back down; out-of-range indexes read as 0 and writes to them are ignored.
					return (version & (MASK_BUILD << (index * SUBVERSION_SIZE))) >> (index * SUBVERSION_SIZE);
				}

				return 0;
			}

			set
			{
				if (index >= 0 && index < 4)
				{
					// The old byte is cleared first so the OR cannot merge with it; values above
					// 255 keep only their low byte, so 300 is stored as 44.
					version &= ~(MASK_BUILD << (index * SUBVERSION_SIZE));
					version |= (value & MASK_BUILD) << (index * SUBVERSION_SIZE);
				}
			}
		}

		public uint AsUInt
		{
			get
			{
				return version;
			}

			set
			{
				version = value;
			}
		}

		public string AsString
		{
			get
			{
				string result = string.Empty;

				for (int i = MAJOR; i >= BUILD; i--)
				{
					result += this[i].ToString();

					if (i != BUILD)
					{
						result += ".";
					}
				}

				return result;
			}

			set
			{
				version = 0;
				string[] components = value.Split(new char[] { ',', '.' });

				if (components != null)
				{
					for (int i = 0; i < components.Length && i < 4; i++)
					{
						uint c = 0;

						if (uint.TryParse(components[i], out c))
						{
							this[MAJOR - i] = c;
						}
					}
				}
			}
		}

		public uint Major
		{
			get
			{
				return this[MAJOR];
			}

			set
			{
				this[MAJOR] = value;
			}
		}

		public uint Minor
		{
			get
			{
				return this[MINOR];
			}

			set
			{
				this[MINOR] = value;
			}
		}

		public uint Release
		{
			get
			{
				return this[RELEASE];
			}

			set
			{
				this[RELEASE] = value;
			}
		}

		public uint Build
		{
			get
			{
				return this[BUILD];
			}

			set
			{
				this[BUILD] = value;
			}
		}

		public Version Mask(uint mask = 0xffffffffu)
		{
			return new Version(AsUInt & mask);
		}
	}
}
