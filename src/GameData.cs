using System;
using System.IO;

/// <summary>
/// One cloud save slot: its name, the play time and the progress string, packed for the saved
/// game service.
/// </summary>
public class GameData {
	string name;
	public string Data = string.Empty;
	public string State = string.Empty;
	public TimeSpan TotalPlayingTime;

	public GameData(string name)
	{
		this.name = name;
	}

	public byte[] ToBytes()
	{
		MemoryStream stream = new MemoryStream();
		using(BinaryWriter writer = new BinaryWriter(stream))
		{
			writer.Write(name);
			writer.Write(TotalPlayingTime.Ticks);
			writer.Write(Data);
		}
		return stream.ToArray();
	}

	public static GameData FromBytes(byte[] data)
	{
		using(BinaryReader reader = new BinaryReader(new MemoryStream(data)))
		{
			GameData gameData = new GameData(reader.ReadString());
			gameData.TotalPlayingTime = new TimeSpan(reader.ReadInt64());
			gameData.Data = reader.ReadString();
			return gameData;
		}
	}
}
