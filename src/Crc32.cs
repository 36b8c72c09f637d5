/// <summary>
/// The standard CRC-32 (the IEEE 802.3 polynomial, reflected form 0xEDB88320, as used by zip and
/// PNG). RalsaTro.GetUniqueGameID hashes the bundle id with it to seed the save-file key, so it must
/// stay the same from run to run.
/// </summary>
public class Crc32
{
	const uint POLYNOMIAL = 0xEDB88320u;

	static uint[] ms_Table;

	public Crc32()
	{
		if (ms_Table == null)
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; ++i)
			{
				uint entry = i;
				for (int bit = 0; bit < 8; ++bit)
				{
					entry = ((entry & 1) != 0) ? (POLYNOMIAL ^ (entry >> 1)) : (entry >> 1);
				}
				table[i] = entry;
			}
			ms_Table = table;
		}
	}

	/// <summary>
	/// The checksum of all the bytes; "123456789" in ASCII gives 0xCBF43926.
	/// </summary>
	public uint ComputeChecksum(byte[] bytes)
	{
		uint crc = 0xFFFFFFFFu;
		for (int i = 0; i < bytes.Length; ++i)
		{
			crc = ms_Table[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
		}
		return ~crc;
	}
}
