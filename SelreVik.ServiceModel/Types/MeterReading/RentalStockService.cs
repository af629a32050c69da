/*
 * Declares three read-only GET endpoints for rental data: one rental stock by id, every rental
 * stock under a contract, and every machine on a contract. Each request type carries two Route
 * attributes, a path form and a query-string form, because a '/' inside an id or contract number
 * would split the path segment, while the query string binds the same Id or No property. Results
 * come back wrapped in ApiResponse, either as a single RentalStockDto or as list responses that
 * send totalRecords beside the list. RentalStockDto nests Remark1 to hold the remark's parsed
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;

namespace SelreVik.ServiceModel.Types.MeterReading
{
    /// <summary>Parsed structured Remark 1 fields.</summary>
    [DataContract]
    public class Remark1
    {
        /// <summary>
        /// All four fields are strings, so values such as the number of prepaid months travel as
        /// text and are not checked as numbers here.
        /// </summary>
        [ApiMember(Description = "Machine and rental charge")]
        [DataMember] public string machineAndRentalCharge { get; set; }

        [ApiMember(Description = "Prepaid months")]
        [DataMember] public string prepaidMonths { get; set; }

        [ApiMember(Description = "Contract details")]
        [DataMember] public string contractDetails { get; set; }

        [ApiMember(Description = "Stamping charge")]
        [DataMember] public string stampingCharge { get; set; }
    }

    [Route("/api/rental-stocks/{Id}", "GET",
        Summary = "Rental stock metadata (structured Remark 1, price, customer)")]
    [Route("/api/rental-stock", "GET",
        Summary = "Rental stock metadata — query-string form (use when the id contains '/')")]
    public class GetRentalStock : IReturn<ApiResponse<RentalStockDto>>
    {
        /// <summary>
        /// ServiceStack binds query-string keys to properties without regard to case, which is why
        /// ?id= fills this Id property.
        /// </summary>
        [ApiMember(Description = "Rental stock id (AcStockID). If it contains '/', use GET /api/rental-stock?id=... (a '/' inside a path segment breaks the route).", IsRequired = true)]
        [DataMember] public string Id { get; set; }
    }

    [Route("/api/contracts/{No}/rental-stocks", "GET",
        Summary = "All rental stocks under a contract")]
    [Route("/api/contract-rental-stocks", "GET",
        Summary = "All rental stocks under a contract — query-string form (use when the contract no contains '/')")]
    public class GetContractRentalStocks : IReturn<ApiResponse<RentalStockListResponse>>
    {
        [ApiMember(Description = "Obrazo contract number. If it contains '/' (e.g. PR/60/NEW), use GET /api/contract-rental-stocks?no=...", IsRequired = true)]
        [DataMember] public string No { get; set; }
    }

    [Route("/api/contracts/{No}/machines", "GET",
        Summary = "All machines on a contract (incl. isShared)")]
    [Route("/api/contract-machines", "GET",
        Summary = "All machines on a contract — query-string form (use when the contract no contains '/')")]
    public class GetContractMachines : IReturn<ApiResponse<ContractMachineListResponse>>
    {
        [ApiMember(Description = "Obrazo contract number. If it contains '/' (e.g. PR/60/NEW), use GET /api/contract-machines?no=...", IsRequired = true)]
        [DataMember] public string No { get; set; }
    }

    [DataContract]
    public class RentalStockDto
    {
        [DataMember] public string rentalStockId { get; set; }
        [DataMember] public string stockUomId { get; set; }
        [DataMember] public string customerId { get; set; }
        [DataMember] public string contractNo { get; set; }
        [DataMember] public string machineModel { get; set; }
        [DataMember] public decimal rentalFees { get; set; }
        [DataMember] public decimal unitPrice { get; set; }
        /// <summary>
        /// The billing day is an int, so a missing value reads as 0 rather than null.
        /// </summary>
        [DataMember] public int billingDay { get; set; }
        [DataMember] public string agreement { get; set; }
        [DataMember] public Remark1 remark1 { get; set; }
    }

    [DataContract]
    public class RentalStockListResponse
    {
        /// <summary>
        /// Because the constructor starts the list empty, a contract with no stocks still sends a
        /// list. totalRecords is a separate field, and nothing here ties it to rentalStocks.Count.
        /// </summary>
        public RentalStockListResponse() { rentalStocks = new List<RentalStockDto>(); }
        [DataMember] public List<RentalStockDto> rentalStocks { get; set; }
        [DataMember] public int totalRecords { get; set; }
    }

    [DataContract]
    public class ContractMachineDto
    {
        [DataMember] public string tmsbNumber { get; set; }
        [DataMember] public string serialNo { get; set; }
        [DataMember] public string machineName { get; set; }
        [DataMember] public string contractNo { get; set; }
        /// <summary>
        /// Only this field is nullable, so a machine without a start date is sent as null, while
        /// rates that were never set read as 0.
        /// </summary>
        [DataMember] public DateTime? billingStartDate { get; set; }
        [DataMember] public decimal monoRate { get; set; }
        [DataMember] public decimal colourRate { get; set; }
        [DataMember] public bool isShared { get; set; }
        [DataMember] public string machineAddress { get; set; }
    }

    [DataContract]
    public class ContractMachineListResponse
    {
        /// <summary>
        /// Because the constructor starts the list empty, a contract with no machines still sends a
        /// list. totalRecords is set on its own and is not derived from machines.Count.
        /// </summary>
        public ContractMachineListResponse() { machines = new List<ContractMachineDto>(); }
        [DataMember] public List<ContractMachineDto> machines { get; set; }
        [DataMember] public int totalRecords { get; set; }
    }
}
