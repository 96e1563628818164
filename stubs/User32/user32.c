/* Stands in for User32's GetSystemMetrics (Windows), which aspx/Consolidation/DraftQuery.cs calls on the server
   through [DllImport("User32")] and whose result it discards: a screen of 1024 x 768. scripts/start builds it as
   libUser32.so into the site's bin/ and puts that folder on the host's LD_LIBRARY_PATH. */
int GetSystemMetrics(int index)
{
	return index == 0 ? 1024 : index == 1 ? 768 : 0;
}
