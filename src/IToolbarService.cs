/*
 * Lets callers set the map's home and search screen URIs and selection.
 */
using System;

namespace QuateRio.Mobile.Core
{
    public interface IToolbarService
    {
        // Map stuff
        void SetHomeAndSearchScreens(String homeUri, String findUri);
        void SetMapSelectValues(String rsetName, Int32 oid);
    }
}
