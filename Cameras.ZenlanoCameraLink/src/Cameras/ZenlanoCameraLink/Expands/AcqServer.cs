/*
 * Holds one Sapera server's name and the acquisition resources that GetServers found on it.
 */
using Cameras.ZenlanoCameraLink.Expands;
using DALSA.SaperaLT.SapClassBasic;

namespace Cameras.ZenlanoCameraLink.Expands
{
    public struct AcqServer
    {
        public string ServerName;
        public System.Collections.Generic.List<AcqResource> Resources;
    }
}
