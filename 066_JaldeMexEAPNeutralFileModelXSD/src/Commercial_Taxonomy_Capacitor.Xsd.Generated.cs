using System;
using System.Xml.Serialization;

namespace JaldeMex.EAP.NeutralFileModel.XSD {
   #region Enumerations

   [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.33440")]
   [System.SerializableAttribute()]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.vendor.example/electrical-distribution/exchange-format/commercial-taxonomy")]
   public enum CapacitorNature {
      
      Fixed,
      
      Automatic,
   }

   [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.33440")]
   [System.SerializableAttribute()]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.vendor.example/electrical-distribution/exchange-format/commercial-taxonomy")]
   public enum CapacitorRange {
      
      [System.Xml.Serialization.XmlEnumAttribute("")]
      Item,
      
      Rectimat2,
      
      Varpact,
      
      Varset,
   }

   [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.33440")]
   [System.SerializableAttribute()]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.vendor.example/electrical-distribution/exchange-format/commercial-taxonomy")]
   public enum CapacitorType {
      
      H,
      
      SAH,
      
      STD,
   }

   [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.33440")]
   [System.SerializableAttribute()]
   [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.vendor.example/electrical-distribution/exchange-format/commercial-taxonomy")]
   public enum CapacitorGradins {
      
      [System.Xml.Serialization.XmlEnumAttribute("(10+20)")]
      Item1020,
      
      [System.Xml.Serialization.XmlEnumAttribute("(10+20)+(40+80)")]
      Item10204080,
      
      [System.Xml.Serialization.XmlEnumAttribute("(12.5+12.5)")]
      Item125125,
      
      [System.Xml.Serialization.XmlEnumAttribute("(12.5+12.5)+(25)")]
      Item12512525,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+15)")]
      Item1515,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+15)+(30+60)")]
      Item15153060,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+30)")]
      Item1530,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+30)+(30+60)+(60)")]
      Item1530306060,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+30)+(45)+(60+60)")]
      Item1530456060,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+30)+(45+45)")]
      Item15304545,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+30)+(60)")]
      Item153060,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+30)+(60)+(120)")]
      Item153060120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+30)+(60+60)")]
      Item15306060,
      
      [System.Xml.Serialization.XmlEnumAttribute("(15+45)")]
      Item1545,
      
      [System.Xml.Serialization.XmlEnumAttribute("(20+20)")]
      Item2020,
      
      [System.Xml.Serialization.XmlEnumAttribute("(20+20)+(40+80)")]
      Item20204080,
      
      [System.Xml.Serialization.XmlEnumAttribute("(20+40)")]
      Item2040,
      
      [System.Xml.Serialization.XmlEnumAttribute("(20+40)+(40+80)")]
      Item20404080,
      
      [System.Xml.Serialization.XmlEnumAttribute("(20+40)+(80)")]
      Item204080,
      
      [System.Xml.Serialization.XmlEnumAttribute("(25)+(50)")]
      Item2550,
      
      [System.Xml.Serialization.XmlEnumAttribute("(25)+2x(50)")]
      Item252x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("(25+50)")]
      Item25501,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+30)")]
      Item3030,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+30)+(60)+(120)")]
      Item303060120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+30)+(60)+(90)")]
      Item30306090,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+30)+(60)+3x(90)")]
      Item3030603x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)")]
      Item3060,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+(60)")]
      Item306060,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+(60)+3x(120)")]
      Item3060603x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+(90)")]
      Item306090,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+(90)+2x(120)")]
      Item3060902x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+2x(120)")]
      Item30602x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+2x(90)")]
      Item30602x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+3x(90)")]
      Item30603x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+4x(120)")]
      Item30604x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(30+60)+4x(90)")]
      Item30604x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(40+40)")]
      Item4040,
      
      [System.Xml.Serialization.XmlEnumAttribute("(40+40)+(80)+2x(120)")]
      Item4040802x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(40+40)+(80)+3x(120)")]
      Item4040803x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(40+80)+(120)")]
      Item4080120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(40+80)+(80)")]
      Item408080,
      
      [System.Xml.Serialization.XmlEnumAttribute("(40+80)+2x(80)")]
      Item40802x80,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45)+3x(90)")]
      Item453x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45)+4x(90)")]
      Item454x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45)+5x(90)")]
      Item455x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45)+6x(90)")]
      Item456x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45)+7x(90)")]
      Item457x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45)+8x(90)")]
      Item458x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45)+9x(90)")]
      Item459x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45+45)")]
      Item4545,
      
      [System.Xml.Serialization.XmlEnumAttribute("(45+45)+3x(90)")]
      Item45453x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("(50+50)")]
      Item5050,
      
      [System.Xml.Serialization.XmlEnumAttribute("(6.25+12.5)")]
      Item625125,
      
      [System.Xml.Serialization.XmlEnumAttribute("(6.25+6.25)")]
      Item625625,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+2x(120)")]
      Item602x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+3x(120)")]
      Item603x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+4x(120)")]
      Item604x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+5x(120)")]
      Item605x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+6x(120)")]
      Item606x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+7x(120)")]
      Item607x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+8x(120)")]
      Item608x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60)+9x(120)")]
      Item609x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60+60)+3x(120)")]
      Item60603x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60+60)+4x(120)")]
      Item60604x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60+60)+5x(120)")]
      Item60605x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60+60)+6x(120)")]
      Item60606x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60+60)+7x(120)")]
      Item60607x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60+60)+8x(120)")]
      Item60608x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("(60+60)+9x(120)")]
      Item60609x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x(50)")]
      Item10x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x(90)")]
      Item10x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x100")]
      Item10x100,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x120")]
      Item10x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x15")]
      Item10x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x30")]
      Item10x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x35")]
      Item10x35,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x40")]
      Item10x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x50")]
      Item10x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x60")]
      Item10x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x70")]
      Item10x70,
      
      [System.Xml.Serialization.XmlEnumAttribute("10x90")]
      Item10x901,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x(50)")]
      Item11x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x100")]
      Item11x100,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x15")]
      Item11x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x2.5")]
      Item11x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x25")]
      Item11x251,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x30")]
      Item11x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x45")]
      Item11x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x5")]
      Item11x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x50")]
      Item11x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("11x60")]
      Item11x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("12x(50)")]
      Item12x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("12x100")]
      Item12x100,
      
      [System.Xml.Serialization.XmlEnumAttribute("12x30")]
      Item12x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("12x40")]
      Item12x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("12x5")]
      Item12x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("12x50")]
      Item12x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("12x60")]
      Item12x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x(50)")]
      Item13x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x15")]
      Item13x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x25")]
      Item13x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x30")]
      Item13x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x35")]
      Item13x35,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x40")]
      Item13x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x45")]
      Item13x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x5")]
      Item13x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("13x60")]
      Item13x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("14x(50)")]
      Item14x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("14x15")]
      Item14x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("14x30")]
      Item14x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("14x60")]
      Item14x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("15")]
      Item15,
      
      [System.Xml.Serialization.XmlEnumAttribute("15x(50)")]
      Item15x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("15x15")]
      Item15x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("15x30")]
      Item15x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("15x35")]
      Item15x35,
      
      [System.Xml.Serialization.XmlEnumAttribute("15x40")]
      Item15x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("15x45")]
      Item15x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("15x60")]
      Item15x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("16x60")]
      Item16x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("17x30")]
      Item17x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("17x45")]
      Item17x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("17x60")]
      Item17x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("18x15")]
      Item18x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("18x60")]
      Item18x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("19x30")]
      Item19x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("19x45")]
      Item19x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("19x60")]
      Item19x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("20")]
      Item20,
      
      [System.Xml.Serialization.XmlEnumAttribute("20x60")]
      Item20x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("25")]
      Item25,
      
      [System.Xml.Serialization.XmlEnumAttribute("2x(30+60)+(60)")]
      Item2x306060,
      
      [System.Xml.Serialization.XmlEnumAttribute("2x(40+80)+(80)")]
      Item2x408080,
      
      [System.Xml.Serialization.XmlEnumAttribute("2x(50)")]
      Item2x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("2x12.5")]
      Item2x125,
      
      [System.Xml.Serialization.XmlEnumAttribute("2x6.25")]
      Item2x625,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x(50)")]
      Item3x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x10")]
      Item3x10,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x12.5")]
      Item3x125,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x15")]
      Item3x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x2.5")]
      Item3x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x25")]
      Item3x251,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x30")]
      Item3x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x5")]
      Item3x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x50")]
      Item3x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("3x7.5")]
      Item3x75,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x(50)")]
      Item4x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x10")]
      Item4x10,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x12.5")]
      Item4x125,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x15")]
      Item4x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x2.5")]
      Item4x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x20")]
      Item4x20,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x25")]
      Item4x251,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x5")]
      Item4x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x50")]
      Item4x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("4x7.5")]
      Item4x75,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x(50)")]
      Item5x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x(90)")]
      Item5x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x10")]
      Item5x10,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x12.5")]
      Item5x125,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x15")]
      Item5x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x2.5")]
      Item5x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x20")]
      Item5x20,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x25")]
      Item5x251,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x30")]
      Item5x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x40")]
      Item5x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x5")]
      Item5x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x50")]
      Item5x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x60")]
      Item5x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("5x90")]
      Item5x901,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x(50)")]
      Item6x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x(90)")]
      Item6x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x10")]
      Item6x10,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x100")]
      Item6x100,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x12.5")]
      Item6x125,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x15")]
      Item6x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x20")]
      Item6x20,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x25")]
      Item6x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x30")]
      Item6x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x35")]
      Item6x35,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x40")]
      Item6x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x5")]
      Item6x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x50")]
      Item6x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x7.5")]
      Item6x75,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x70")]
      Item6x70,
      
      [System.Xml.Serialization.XmlEnumAttribute("6x90")]
      Item6x901,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x(50)")]
      Item7x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x(90)")]
      Item7x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x10")]
      Item7x10,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x100")]
      Item7x100,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x15")]
      Item7x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x2.5")]
      Item7x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x20")]
      Item7x20,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x25")]
      Item7x251,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x30")]
      Item7x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x35")]
      Item7x35,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x40")]
      Item7x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x45")]
      Item7x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x5")]
      Item7x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x50")]
      Item7x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x60")]
      Item7x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("7x90")]
      Item7x901,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x(50)")]
      Item8x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x(90)")]
      Item8x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x10")]
      Item8x10,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x100")]
      Item8x100,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x12.5")]
      Item8x125,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x120")]
      Item8x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x15")]
      Item8x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x20")]
      Item8x20,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x30")]
      Item8x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x35")]
      Item8x35,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x40")]
      Item8x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x45")]
      Item8x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x5")]
      Item8x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x50")]
      Item8x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x60")]
      Item8x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x7.5")]
      Item8x75,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x70")]
      Item8x70,
      
      [System.Xml.Serialization.XmlEnumAttribute("8x90")]
      Item8x901,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x(50)")]
      Item9x50,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x(90)")]
      Item9x90,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x10")]
      Item9x10,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x100")]
      Item9x100,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x12.5")]
      Item9x125,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x120")]
      Item9x120,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x15")]
      Item9x15,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x20")]
      Item9x20,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x25")]
      Item9x25,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x30")]
      Item9x30,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x35")]
      Item9x35,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x40")]
      Item9x40,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x45")]
      Item9x45,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x5")]
      Item9x5,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x50")]
      Item9x501,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x60")]
      Item9x60,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x70")]
      Item9x70,
      
      [System.Xml.Serialization.XmlEnumAttribute("9x90")]
      Item9x901,
      
      FIXE,
   }


   #endregion

}
