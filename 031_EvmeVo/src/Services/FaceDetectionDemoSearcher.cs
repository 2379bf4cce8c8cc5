/*
 * Builds face-detection setups, each combining two distinct cameras, one lighting driver and one
 * MR-E-2 board, and numbers them from a counter the caller supplies. The search runs on a
 * thread-pool task and logs every system camera. It then keeps only the cameras whose name
 * contains a fixed substring and sorts the incoming COM and Ethernet devices by type string.
 * Drivers on COM ports are processed before Ethernet drivers, and the counter returned by the COM
 * pass seeds the Ethernet pass so numbers don't repeat. Two shared loop helpers take delegates
 * that decide whether the driver goes in a setup's Ethernet list or its COM device list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using EvmeVo.Dtos;
using EvmeVo.Resources.Localization;
using LorsaLix.Dtos;
using Unity;

namespace EvmeVo.Services
{
    public class FaceDetectionDemoSearcher : ISetupSearcher
    {
        /// <summary>
        /// One logger, named after this class, is shared by all instances.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Filled by Unity property injection. It must be set before GetSetups runs, because
        /// GetSetupsList calls it without a null check.
        /// </summary>
        [Dependency]
        public IBasicCameraProviderService BasicCameraProviderService { private get; set; }

        public async Task<List<SetupDetailDto>> GetSetups(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices, long availableSetupNumber)
        {
            // The search itself is synchronous, so it runs on the thread pool to keep the caller's
            // thread free.
            return await Task.Run(() =>
            {
                return GetSetupsList(comportDevices, ethernetDevices, availableSetupNumber);
            });

        }

        private List<SetupDetailDto> GetSetupsList(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices, long availableSetupNumber)
        {
            Logger.Info("FaceDetection search started.");
            var systemCameras = BasicCameraProviderService.GetSystemCameras();

            Logger.Info("All cameras:");
            foreach (var systemCamera in systemCameras)
            {
                Logger.InfoFormat("   {0}", systemCamera);
            }

            // Only cameras whose name contains this substring can form a demo setup. The full list
            // is still kept because IterateDemoCameras looks up each demo camera's position in it.
            var demoCameras = systemCameras.Where(foo => foo.Name.Contains("Novatek UVC Cam")).ToList();

            Logger.Info("Demo cameras:");
            foreach (var demoCamera in demoCameras)
            {
                Logger.InfoFormat("  {0}", demoCamera);
            }

            // Deferred queries are re-evaluated each time they are enumerated. COM drivers match
            // either of two type strings, while Ethernet drivers match only one.
            var gardasoftDevices =
                comportDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "Gardasoft-Driver" || device.ElectronicItem.Properties.Type.Type == "ElE4Driver");
            var ethernetGardasoft =
                ethernetDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "Gardasoft-Driver");

            var mre2Boards = comportDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "MR-E-2").ToList();
            var ethCameras = ethernetDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "GenICamCamera").ToList();


            var setupList = new List<SetupDetailDto>();

            // Example: start at 10 with one COM driver, two demo cameras, one board and no GenICam
            // cameras. The COM pass adds setups 11 and 12 and returns 12, so any Ethernet setups
            // start at 13.
            availableSetupNumber = AddSetupsWithComGardasoft(availableSetupNumber, gardasoftDevices, demoCameras, mre2Boards, setupList, systemCameras, ethCameras);
            AddSetupsWithEthernetGardasoft(availableSetupNumber, ethernetGardasoft, demoCameras, mre2Boards, setupList, systemCameras, ethCameras);

            return setupList;
        }

        /// <summary>
        /// Ethernet drivers go into each setup's Ethernet list, placed ahead of the two GenICam
        /// cameras when those are used, and the board alone fills the COM list. The counter isn't
        /// returned because nothing runs after this pass.
        /// </summary>
        private static void AddSetupsWithEthernetGardasoft(long availableSetupNumber, IEnumerable<EthernetDeviceDetailDto> ethernetGardasoft, List<BasicCameraDto> demoCameras, List<DeviceDetailDto> mre2Boards, List<SetupDetailDto> setupList, List<BasicCameraDto> systemCameras, List<EthernetDeviceDetailDto> ethCameras)
        {
            foreach (var gardasoft in ethernetGardasoft)
            {
                availableSetupNumber = IterateDemoCameras(availableSetupNumber, demoCameras, mre2Boards, setupList,
                    systemCameras,
                    gardasoft,
                    () => new List<EthernetDeviceDetailDto>() { gardasoft },
                    (board) => new List<DeviceDetailDto>() { board });

                availableSetupNumber = IterateEthCameras(availableSetupNumber, mre2Boards, setupList, 
                    ethCameras, gardasoft,
                    (camera1, camera2) => new List<EthernetDeviceDetailDto>() { gardasoft, camera1, camera2 },
                    (board) => new List<DeviceDetailDto>() { board });
            }
        }


        /// <summary>
        /// COM drivers go into each setup's COM list, before the board. Demo-camera setups get an
        /// empty Ethernet list, while GenICam setups list their two cameras there. Returns the
        /// counter as it stands after the last setup added.
        /// </summary>
        private static long AddSetupsWithComGardasoft(long availableSetupNumber, IEnumerable<DeviceDetailDto> gardasoftDevices, List<BasicCameraDto> demoCameras, List<DeviceDetailDto> mre2Boards, List<SetupDetailDto> setupList, List<BasicCameraDto> systemCameras, List<EthernetDeviceDetailDto> ethCameras)
        {
            foreach (var gardasoft in gardasoftDevices)
            {
                availableSetupNumber = IterateDemoCameras(availableSetupNumber, demoCameras, mre2Boards, setupList,
                    systemCameras,
                    gardasoft,
                    () => new List<EthernetDeviceDetailDto>(),
                    (board) => new List<DeviceDetailDto>() { gardasoft, board });

                availableSetupNumber = IterateEthCameras(availableSetupNumber, mre2Boards, setupList, 
                    ethCameras, gardasoft,
                    (camera1, camera2) => new List<EthernetDeviceDetailDto>() { camera1, camera2 },
                    (board) => new List<DeviceDetailDto>() { gardasoft, board });
            }

            return availableSetupNumber;
        }


        /// <summary>
        /// Yields one setup per ordered pair of distinct GenICam cameras per board, so n cameras
        /// and b boards give n(n-1)b setups, and fewer than two cameras or no boards give none.
        /// Unlike the demo variant, it adds no extra camera devices and identifies cameras by their
        /// Id name.
        /// </summary>
        private static long IterateEthCameras(long availableSetupNumber, List<DeviceDetailDto> mre2Boards,
            List<SetupDetailDto> setupList, List<EthernetDeviceDetailDto> ethCameras,
            IConnectionInterfaceDeviceDetail gardasoft,
            Func<EthernetDeviceDetailDto, EthernetDeviceDetailDto, List<EthernetDeviceDetailDto>> getEthDevices,
            Func<DeviceDetailDto, List<DeviceDetailDto>> getComDevices)
        {
            foreach (var camera1 in ethCameras)
            {
                // Except drops every camera equal to camera1 and returns the remaining cameras
                // without duplicates.
                foreach (var camera2 in ethCameras.Except(new[] {camera1}))
                {
                    foreach (var board in mre2Boards)
                    {
                        // Incremented before use, so the first setup gets the passed-in number
                        // plus one and the returned value equals the last number used.
                        availableSetupNumber++;
                        setupList.Add(new SetupDetailDto(
                            getEthDevices(camera1, camera2),
                            getComDevices(board),
                            new ElectronicItemState(
                                $"{Localization.FaceDetectionSetupName} ({availableSetupNumber})",
                                new ElectronicProperties(
                                    new ElectronicType("FaceDetectionSetup"),
                                    $"FaceDetectionSetup" +
                                    $"{availableSetupNumber},{camera1.ElectronicItem.Id.Name},{camera2.ElectronicItem.Id.Name},{gardasoft.ElectronicItem.Properties.SerialNumber},{board.ElectronicItem.Properties.SerialNumber}"),
                                null,
                                true),
                            new List<OtherSetupDevice>()));
                    }
                }
            }

            return availableSetupNumber;
        }

        

        /// <summary>
        /// Uses the same pairing as IterateEthCameras, but over demo cameras. The Ethernet list
        /// comes from a parameterless delegate because it doesn't depend on the cameras. camera1 is
        /// recorded as the wide camera and camera2 as the mirror camera, each as an extra device.
        /// </summary>
        private static long IterateDemoCameras(long availableSetupNumber, List<BasicCameraDto> demoCameras,
            List<DeviceDetailDto> mre2Boards, List<SetupDetailDto> setupList, List<BasicCameraDto> systemCameras,
            IConnectionInterfaceDeviceDetail gardasoft, Func<List<EthernetDeviceDetailDto>> getEthDevices,
            Func<DeviceDetailDto, List<DeviceDetailDto>> getComDevices)
        {
            foreach (var camera1 in demoCameras)
            {
                foreach (var camera2 in demoCameras.Except(new[] {camera1}))
                {
                    foreach (var board in mre2Boards)
                    {
                        availableSetupNumber++;
                        // The serial text joins the number, both camera names, the driver serial
                        // number and the board serial number with commas, after the
                        // FaceDetectionSetup prefix. Each camera's ComPort carries that camera's
                        // index in the full system camera list, found by IndexOf on a fresh copy;
                        // demo cameras are drawn from that list, so the index is found.
                        setupList.Add(
                            new SetupDetailDto(
                                getEthDevices(),
                                getComDevices(board),
                                new ElectronicItemState(
                                    $"{Localization.FaceDetectionSetupName} ({availableSetupNumber})",
                                    new ElectronicProperties(
                                        new ElectronicType("FaceDetectionSetup"),
                                        $"FaceDetectionSetup" +
                                        $"{availableSetupNumber},{camera1.Name},{camera2.Name},{gardasoft.ElectronicItem.Properties.SerialNumber},{board.ElectronicItem.Properties.SerialNumber}"),
                                    null,
                                    true),
                                 new List<OtherSetupDevice>()
                                 {
                                     new OtherSetupDevice(
                                         new ElectronicItemState(
                                            "Wide camera: " + camera1.Name,
                                            new ElectronicProperties(new ElectronicType("BasicCamera"), camera1.Name),
                                            null,
                                            false), 
                                         new LorsaLix.Device.ComPort(systemCameras.ToList().IndexOf(camera1))), 
                                     new OtherSetupDevice(
                                         new ElectronicItemState(
                                             "Mirror camera: " + camera2.Name,
                                             new ElectronicProperties(new ElectronicType("BasicCamera"), camera2.Name),
                                             null,
                                             false), 
                                         new LorsaLix.Device.ComPort(systemCameras.ToList().IndexOf(camera2)))
                                 }));
                    }
                }
            }

            return availableSetupNumber;
        }

        

    }
}
