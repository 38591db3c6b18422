public static partial class NetCode
{
	/// <summary>
	/// Header of a client message without its CRC: the Int32 frame length and the Int32 CMD_SEND
	/// code. The CRC-32 (4 bytes) follows the fields at the end of the frame.
	/// </summary>
	public const int CLIENT_MSG_LEN_WITHOUT_CRC = 2 * sizeof(int);
}
