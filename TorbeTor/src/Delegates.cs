/*
 * Callback signatures for passing on trace text, and warnings with their response.
 */
namespace TorbeTor
{
    public delegate void TraceHandler   ( string TraceText );
    public delegate void WarningHandler ( string WarningText, string Response );
}
