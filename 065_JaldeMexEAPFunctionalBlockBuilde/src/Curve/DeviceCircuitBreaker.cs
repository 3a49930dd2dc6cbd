/*
 * Holds one circuit breaker's catalogue data and settings as a data contract for serialization.
 * Each value sits in a private field or an auto-property and is exposed through a DataMember
 * property. Because of that, the serialized form uses the property names rather than the field
 * names.
 */
using System;
using System.Runtime.Serialization;

namespace JaldeMex.EAP.FunctionalBlockBuilder.Curve
{
  /// <summary>
  /// Only members marked DataMember take part in DataContractSerializer output. The private fields
  /// carry no attribute and are written and read through their properties.
  /// </summary>
  [DataContract]
  public class DeviceCircuitBreaker
  {
    private Int32 _id;

    private String _range;

    private String _designation;

    private Double _rating;

    private String _poles;

    private String _protectionDesignation;

    private Double _protectionRating;

    private String _tripClass;
    private CircuitBreakerSettings _settings;
    [DataMember]
    public Int32 Id
    {
      get
      {
        return _id;
      }
      set
      {
        _id = value;
      }
    }

    [DataMember]
    public String Range
    {
      get
      {
        return _range;
      }
      set
      {
        _range = value;
      }
    }

    [DataMember]
    public String Designation
    {
      get
      {
        return _designation;
      }
      set
      {
        _designation = value;
      }
    }

    [DataMember]
    public Double Rating
    {
      get
      {
        return _rating;
      }
      set
      {
        _rating = value;
      }
    }    
    [DataMember]
    public String Poles
    {
      get
      {
        return _poles;
      }
      set
      {
        _poles = value;
      }
    }
    /// <summary>
    /// Backed by _protectionDesignation and filled from the constructor's protectionDesignation
    /// argument, so both names refer to the same value.
    /// </summary>
    [DataMember]
    public String TripUnitDesignation
    {
      get
      {
        return _protectionDesignation;
      }
      set
      {
        _protectionDesignation = value;
      }
    }
    /// <summary>
    /// Backed by _protectionRating and set from the constructor's protectionRating argument.
    /// </summary>
    [DataMember]
    public Double TripUnitRating
    {
      get
      {
        return _protectionRating;
      }
      set
      {
        _protectionRating = value;
      }
    }
    [DataMember]
    public String TripClass
    {
      get
      {
        return _tripClass;
      }
      set
      {
        _tripClass = value;
      }
    }
    [DataMember]
    public CircuitBreakerSettings Settings
    {
      get
      {
        return _settings;
      }
      set
      {
        _settings = value;
      }
    }

    [DataMember]
    public Double Ik3Max { get; set; }

    [DataMember]
    public Double Ief { get; set; }

    /// <summary>
    /// Leaves every string and Settings null and every number at zero.
    /// </summary>
    public DeviceCircuitBreaker()
    {

    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:JaldeMex.EAP.FunctionalBlockBuilder.Curve.DeviceCircuitBreaker"/> class.
    /// </summary>
    /// <param name="range">Range.</param>
    /// <param name="designation">Designation.</param>
    /// <param name="rating">Rating.</param>
    /// <param name="poles">Poles.</param>
    /// <param name="protectionDesignation">Protection designation.</param>
    /// <param name="protectionRating">Protection rating.</param>
    /// <param name="tripClass">Trip class.</param>
    /// <param name="id">Identifier.</param>
    public DeviceCircuitBreaker(String range, String designation, Double rating, String poles, String protectionDesignation, Double protectionRating, String tripClass, Int32 id)
    {
      // Settings, Ik3Max and Ief are not assigned here. A breaker built this way therefore has
      // null Settings and zero for both values until they are set through their properties.
      _range = range;
      _designation = designation;
      _rating = rating;
      _poles = poles;
      _protectionDesignation = protectionDesignation;
      _protectionRating = protectionRating;
      _tripClass = tripClass;
      _id = id;
    }
  }
}
