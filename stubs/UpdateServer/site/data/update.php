<?xml version="1.0" encoding="utf-8"?>
<!-- Sample answer of the update server's stand-in: the data date, the form types (x1|x2|y1|y2|karakter|alanmodu|cevapmodu|formtipi|data) and the tests in the packed form that DatabaseManager.TestGetir2 reads. -->
<data>
  <tarih>2026-12-01</tarih>
  <testtype>
    <ttype>0|0|0|4|01|1|1|1|01101</ttype>
    <ttype>0|0|0|4|01|1|1|5|11010</ttype>
  </testtype>
  <testler>
    <test tno="KTT1" kitap="Örnek Kitap" unite="-" test="Deneme 1">((t))KTT|KTT1|Deneme 1|Örnek Kitap((t))((e))60|20|150|40|N((e))((ex))-((ex))((a))0|2|4|3|7|1|ABCDE|1((a))((b))1|Türkçe|ABC|ABC|0|1((b))((s))1|1|Sözcükte anlam|-|-((s))1|2|Cümlede anlam|-|-((s))1|3|Paragraf|-|-((s))</test>
    <test tno="YGS1" kitap="Örnek Kitap" unite="Deneme Sınavları" test="YGS Deneme">((t))YGS|YGS1|YGS Deneme|Örnek Kitap((t))((e))60|20|150|40|N((e))((ex))YGS|1|1|1|1|1|2|2|1|1|1((ex))((a))0|0|4|0|4|1|ABCDE|1((a))1|0|4|6|10|1|ABCDE|1((a))2|0|3|12|16|1|ABCDE|1((a))3|0|2|18|22|1|ABCDE|1((a))((b))1|Türkçe|ABCDE|EDCBA|0|1((b))2|Sosyal|BCDEA|AEDCB|1|1((b))3|Fen|CDEA|AEDC|2|1((b))4|Matematik|DEA|AED|3|1((b))((s))1|1|Sözcükte anlam|-|-((s))</test>
  </testler>
</data>
