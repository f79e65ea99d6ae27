/*
 * HTTP API for calibrating LLS sensors on the connected device, reachable only while the
 * "DesktopApplication" feature is enabled. Each endpoint makes one call on LlsCalibrationService,
 * which holds the sensors and measurement rows, so this controller keeps no state of its own.
 * Calls that return a Result map failure to 400 ProblemDetails. GetAvailableSensors and
 * CalculatePolynomial return the service's value directly with 200. Measurements are taken per row
 * and can be reset per row or all together.
 */
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Configurator.Core.Services;
using Configurator.LayoutModels.Lls;
using Configurator.Shared.Models.LLS;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;

namespace ConfiguratorReact.Controllers.Device
{
    [Authorize]
    [ApiController]
    [Route("api/{lang}/device/lls")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    [FeatureGate("DesktopApplication")]
    public class DeviceLlsController : ControllerBase
    {
        private readonly LlsCalibrationService _llsCalibrationService;

        public DeviceLlsController(LlsCalibrationService llsCalibrationService)
        {
            _llsCalibrationService = llsCalibrationService;
        }

        [HttpGet("availableSensors")]
        [ProducesResponseType(200, Type = typeof(LlsCoefficients))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult GetAvailableSensors()
        {
            // No failure branch here; whatever the service returns is sent with 200.
            var availableSensors = _llsCalibrationService.GetAvailableSensors();
            return Ok(availableSensors);
        }

        [HttpGet("calculatepolynomial")]
        [ProducesResponseType(200, Type = typeof(LlsCoefficients))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult CalculatePolynomial()
        {
            // Computes the polynomial from the rows the service currently holds and returns it
            // with 200 without a failure check.
            var coefficients = _llsCalibrationService.CalculateLlsPolynomial();
            return Ok(coefficients);
        }

        [HttpGet("measurells")]
        [ProducesResponseType(200, Type = typeof(LlsMeasurement))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> MeasureLls(double userValue, int selectedSensorId, int selectedRowId)
        {
            // The reference value, sensor id and row id are bound from the query string; the
            // service records the measurement in that row.
            var coefficients = await _llsCalibrationService.MeasureLls(userValue, selectedSensorId, selectedRowId);
            if (coefficients.IsSuccess)
            {
                return Ok(coefficients.Value);
            }

            return this.ProblemBadRequest(coefficients.Error);
        }

        [HttpGet("llslist")]
        [ProducesResponseType(200, Type = typeof(List<LlsMeasurementRow>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult LlsList()
        {
            var llsMeasurements = _llsCalibrationService.GetLlsMeasurements();
            if (llsMeasurements.IsSuccess)
            {
                return Ok(llsMeasurements.Value);
            }

            return this.ProblemBadRequest(llsMeasurements.Error);
        }

        [HttpDelete("row")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult LlsList(int selectedRowId)
        {
            var measurement = _llsCalibrationService.ResetLlsRow(selectedRowId);
            if (measurement.IsSuccess)
            {
                return Ok();
            }

            return this.ProblemBadRequest(measurement.Error);
        }

        [HttpDelete("all")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult ResetLlsList()
        {
            // Clears every measurement row in one call; a failed Result from the service becomes
            // 400.
            var anyMeasurement = _llsCalibrationService.ResetAllLls();
            if (anyMeasurement.IsSuccess)
            {
                return Ok();
            }

            return this.ProblemBadRequest(anyMeasurement.Error);
        }

        [HttpPost("exportlls")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult ExportLls(string filePath)
        {
            // The path is a simple parameter, so it is bound from the query string and handed to
            // the service unchanged; a failed export becomes 400.
            var exportResult = _llsCalibrationService.ExportLlsData(filePath);
            if (exportResult.IsSuccess)
            {
                return Ok();
            }

            return this.ProblemBadRequest(exportResult.Error);
        }
    }
}
