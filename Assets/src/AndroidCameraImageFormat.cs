/// <summary>
/// Camera image formats, JPG and PNG, numbered 0 and 1.
/// </summary>
public enum AndroidCameraImageFormat {
	JPG,
	PNG
}
