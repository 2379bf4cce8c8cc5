/*
 * Builds candidate camera-plus-controller setups by pairing every controller with every camera.
 * Serial-port controllers (three type strings) and Ethernet controllers (two type strings) are
 * each paired first with every GenICam Ethernet camera, then with every basic camera from
 * BasicCameraProviderService. Serial controllers are handled before Ethernet controllers.
 * availableSetupNumber goes up before each setup, so numbering starts one past the value passed
 * in. For example, 2 serial and 1 Ethernet controller, 3 GenICam and 2 basic cameras, and a start
 * of 10 give 3 × 5 = 15 setups numbered 11 to 25. The camera service is set by Unity property
 * injection and must be set before GetSetups runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvmeVo.Dtos;
using EvmeVo.Helpers;
using EvmeVo.Resources.Localization;
using LorsaLix.Device;
using Unity;

namespace EvmeVo.Services
{
    public class GenICamGardasoftSetupSearcher : ISetupSearcher
    {
        [Dependency]
        public IBasicCameraProviderService BasicCameraProviderService { private get; set; }

        public async Task<List<SetupDetailDto>> GetSetups(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices, long availableSetupNumber)
        {
            return await Task.Run(() => GetSetupsList(comportDevices, ethernetDevices, availableSetupNumber));
        }

        private List<SetupDetailDto> GetSetupsList(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices, long availableSetupNumber)
        {
            // The third type string is accepted only for serial controllers; the Ethernet filter
            // below checks just two.
            var comControllers = comportDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "Gardasoft-Driver" ||
                                                                device.ElectronicItem.Properties.Type.Type == "ICC-4C" ||
                                                                device.ElectronicItem.Properties.Type.Type == "ElE4Driver");

            var ethControllers = ethernetDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "Gardasoft-Driver" ||
                                                                 device.ElectronicItem.Properties.Type.Type == "ICC-4C");

            // Materialized once so the inner loops can enumerate it again for every controller.
            var ethCameras = ethernetDevices.Where(device => device.ElectronicItem.Properties.Type.Type == "GenICamCamera").ToList();
            var basicCameras = BasicCameraProviderService.GetSystemCameras();
            // The service result is copied once. The loops iterate this copy, while the camera
            // index is looked up with IndexOf in a fresh list built from the result.
            var bcListCopy = basicCameras.ToList();

            var generatedSetupList = new List<SetupDetailDto>();

            foreach (var comController in comControllers)
            {
                foreach (var ethCamera in ethCameras)
                {
                    availableSetupNumber++;
                    // In serial pairings, the controller goes in the COM device list and the
                    // camera alone in the Ethernet list.
                    generatedSetupList.Add(CreateGenICamSetupItem(availableSetupNumber, new List<EthernetDeviceDetailDto>{ ethCamera }, new List<DeviceDetailDto>{comController}, ethCamera.ElectronicItem.Properties.SerialNumber, comController.ElectronicItem.Properties.SerialNumber));
                }

                foreach (var basicCamera in bcListCopy)
                {
                    availableSetupNumber++;
                    // The camera name is passed as its serial number. Its index is the position
                    // found by IndexOf, so two equal cameras both get the first index.
                    generatedSetupList.Add(CreateBasicCameraSetupItem(availableSetupNumber, new List<EthernetDeviceDetailDto>(), new List<DeviceDetailDto>{ comController }, basicCamera, basicCamera.Name, basicCameras.ToList().IndexOf(basicCamera), comController.ElectronicItem.Properties.SerialNumber));
                }
            }

            foreach (var ethController in ethControllers)
            {
                foreach (var ethCamera in ethCameras)
                {
                    availableSetupNumber++;
                    // An Ethernet controller sits in the Ethernet list next to the camera, and the
                    // COM list stays empty.
                    generatedSetupList.Add(CreateGenICamSetupItem(availableSetupNumber, new List<EthernetDeviceDetailDto> { ethCamera, ethController }, new List<DeviceDetailDto>(), ethCamera.ElectronicItem.Properties.SerialNumber, ethController.ElectronicItem.Properties.SerialNumber));
                }

                foreach (var basicCamera in bcListCopy)
                {
                    availableSetupNumber++;
                    // A basic camera is not an Ethernet device, so with an Ethernet controller the
                    // Ethernet list holds only the controller.
                    generatedSetupList.Add(CreateBasicCameraSetupItem(availableSetupNumber, new List<EthernetDeviceDetailDto> { ethController }, new List<DeviceDetailDto>(), basicCamera, basicCamera.Name, basicCameras.ToList().IndexOf(basicCamera), ethController.ElectronicItem.Properties.SerialNumber));
                }
            }

            return generatedSetupList;
        }

        /// <summary>
        /// Builds the setup's serial as the type name, the setup number, the camera serial and the
        /// controller serial joined by commas. Number 12 with "Cam A" and "S1" gives
        /// "GenICamGardasoftSetup12,Cam A,S1". The basic camera is attached as an extra setup
        /// device that carries its list index in a ComPort.
        /// </summary>
        private static SetupDetailDto CreateBasicCameraSetupItem(long availableSetupNumber, List<EthernetDeviceDetailDto> ethernetDevices, List<DeviceDetailDto> comDevices, BasicCameraDto camera, string cameraSn, int cameraIndex, string controllerSn)
        {
            return new SetupDetailDto(ethernetDevices, comDevices,
                                new ElectronicItemState(
                                    $"{Localization.CameraLensSetupName} ({availableSetupNumber})",
                                    new LorsaLix.Dtos.ElectronicProperties(
                                            new LorsaLix.Dtos.ElectronicType("GenICamGardasoftSetup"),
                                            $"{"GenICamGardasoftSetup"}{availableSetupNumber},{cameraSn},{controllerSn}"
                                        ),
                                    null,
                                    true
                                ),
                                new List<OtherSetupDevice>
                                {
                                    new OtherSetupDevice(
                                        new ElectronicItemState(
                                            $"Wide camera: {camera.Name}",
                                            new LorsaLix.Dtos.ElectronicProperties(
                                                new LorsaLix.Dtos.ElectronicType("BasicCamera"),
                                                cameraSn
                                            ),
                                            null,
                                            false
                                        ),
                                        new ComPort(cameraIndex)
                                    )
                                }
                            );
        }

        /// <summary>
        /// Uses the same name and serial scheme as the basic-camera setup, but adds no extra
        /// devices because the camera is already in the Ethernet device list.
        /// </summary>
        private static SetupDetailDto CreateGenICamSetupItem(long availableSetupNumber, List<EthernetDeviceDetailDto> ethernetDevices, List<DeviceDetailDto> comDevices, string cameraSn, string controllerSn)
        {
            return new SetupDetailDto(ethernetDevices, comDevices,
                                new ElectronicItemState(
                                    $"{Localization.CameraLensSetupName} ({availableSetupNumber})",
                                    new LorsaLix.Dtos.ElectronicProperties(
                                            new LorsaLix.Dtos.ElectronicType("GenICamGardasoftSetup"),
                                            $"{"GenICamGardasoftSetup"}{availableSetupNumber},{cameraSn},{controllerSn}"
                                        ),
                                    null,
                                    true
                                ),
                                new List<OtherSetupDevice>()
                               );
        }
    }
}
