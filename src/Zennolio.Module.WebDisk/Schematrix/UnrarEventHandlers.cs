namespace Schematrix
{
	/// <summary>
	/// Handles DataAvailable events.
	/// </summary>
	public delegate void DataAvailableHandler(object sender, DataAvailableEventArgs e);

	/// <summary>
	/// Handles ExtractionProgress events.
	/// </summary>
	public delegate void ExtractionProgressHandler(object sender, ExtractionProgressEventArgs e);

	/// <summary>
	/// Handles MissingVolume events.
	/// </summary>
	public delegate void MissingVolumeHandler(object sender, MissingVolumeEventArgs e);

	/// <summary>
	/// Handles NewFile events.
	/// </summary>
	public delegate void NewFileHandler(object sender, NewFileEventArgs e);

	/// <summary>
	/// Handles NewVolume events.
	/// </summary>
	public delegate void NewVolumeHandler(object sender, NewVolumeEventArgs e);

	/// <summary>
	/// Handles PasswordRequired events.
	/// </summary>
	public delegate void PasswordRequiredHandler(object sender, PasswordRequiredEventArgs e);

}
