/*
 * Defines the exceptions the DirectX sample toolkit throws for Direct3D setup and device failures.
 * They all derive from DirectXSampleException, which derives from ApplicationException, so one
 * catch of the base type handles all of them. Each subclass supplies a fixed message. Each also
 * has an optional inner exception that carries the underlying cause.
 */
using System;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// Base type for these errors, and the only one here that accepts a message from the caller.
    /// </summary>
    public class DirectXSampleException : ApplicationException
    {
        public DirectXSampleException(string message)
            : base( message )
        {
        }

        public DirectXSampleException(string message, Exception inner)
            : base( message, inner )
        {
        }
    }

    /// <summary>
    /// Used when Direct3D itself cannot be initialized. Both constructors use the same message
    /// text.
    /// </summary>
    public class NoDirect3DException : DirectXSampleException
    {
        public NoDirect3DException()
            : base("Could not initialize Direct3D. You may want to check that the latest version of DirectX is correctly installed on your system.")
        {
        }

        public NoDirect3DException(Exception inner)
            : base("Could not initialize Direct3D. You may want to check that the latest version of DirectX is correctly installed on your system.", inner)
        {
        }
    }

    /// <summary>
    /// Used when no Direct3D device meets the requirements. Passing the inner exception keeps the
    /// original failure available to callers.
    /// </summary>
    public class NoCompatibleDevicesException : DirectXSampleException
    {
        public NoCompatibleDevicesException()
            : base("Could not find any compatible Direct3D devices.")
        {
        }

        public NoCompatibleDevicesException(Exception inner)
            : base("Could not find any compatible Direct3D devices.", inner)
        {
        }
    }

    /// <summary>
    /// Used when a required media file cannot be located.
    /// </summary>
    public class MediaNotFoundException : DirectXSampleException
    {
        public MediaNotFoundException()
            : base("Could not find required media. Ensure that the DirectX SDK is correctly installed.")
        {
        }

        public MediaNotFoundException(Exception inner)
            : base("Could not find required media. Ensure that the DirectX SDK is correctly installed.", inner)
        {
        }
    }

    /// <summary>
    /// The device-level classes report failures at separate stages: creating or resetting the
    /// device itself, and creating or resetting the objects that belong to the device.
    /// </summary>
    public class CreatingDeviceException : DirectXSampleException
    {
        public CreatingDeviceException()
            : base("Failed creating the Direct3D device.")
        {
        }

        public CreatingDeviceException(Exception inner)
            : base("Failed creating the Direct3D device.", inner)
        {
        }
    }

    public class ResettingDeviceException : DirectXSampleException
    {
        public ResettingDeviceException()
            : base("Failed resetting the Direct3D device.")
        {
        }

        public ResettingDeviceException(Exception inner)
            : base("Failed resetting the Direct3D device.", inner)
        {
        }
    }

    public class CreatingDeviceObjectsException : DirectXSampleException
    {
        public CreatingDeviceObjectsException()
            : base("Failed creating Direct3D device objects.")
        {
        }

        public CreatingDeviceObjectsException(Exception inner)
            : base("Failed creating Direct3D device objects.", inner)
        {
        }
    }

    public class ResettingDeviceObjectsException : DirectXSampleException
    {
        public ResettingDeviceObjectsException()
            : base("Failed resetting Direct3D device objects.")
        {
        }

        public ResettingDeviceObjectsException(Exception inner)
            : base("Failed resetting Direct3D device objects.", inner)
        {
        }
    }
}
