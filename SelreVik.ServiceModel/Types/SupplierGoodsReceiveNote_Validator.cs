/*
 * Defines the request shape for a simple supplier goods receive note, with a header and a list of
 * detail lines. It also defines a validator for it that registers no rules.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Data.SqlTypes;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
  public class SupplierGoodsReceiveNoteSimple
  {
    /// <summary>
    /// Starts with an empty detail list so callers can add lines without a null check.
    /// </summary>
    public SupplierGoodsReceiveNoteSimple()
    {
      DocumentDetails = new List<AcSupGoodsReceiveNoteDSimple>();
    }

    /// <summary>
    /// IsRequired here only describes the API. Nothing in this validator enforces it.
    /// </summary>
    [DataMember]
    [ApiMember(DataType = "DocumentHeader", Description = "Supplier Goods Receive Note Header - Primary Key: AcSupGoodsReceiveNoteMID", IsRequired = true)]
    public AcSupGoodsReceiveNoteMSimple DocumentHeader { get; set; }

    [DataMember]
    [ApiMember(DataType = "DocumentDetails", Description = "Supplier Goods Receive Note Details - Primary Key: AcSupGoodsReceiveNoteMID, ItemNo", IsRequired = true)]
    public List<AcSupGoodsReceiveNoteDSimple> DocumentDetails { get; set; }
  }

  public class SupplierGoodsReceiveNoteSimpleValidator : AbstractValidator<SupplierGoodsReceiveNoteSimple>
  {
    /// <summary>
    /// With no rules registered, any instance passes this validator, even one whose header is null.
    /// </summary>
    public SupplierGoodsReceiveNoteSimpleValidator()
    {
    }
  }
}
