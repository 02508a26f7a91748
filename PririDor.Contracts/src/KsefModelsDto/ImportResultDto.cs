namespace PririDor.KsefModelsDto;

// Wynik importu XML TSR do KSeF
public sealed record ImportResultDto(
	// Czy utworzono nowy wpis TSR w bazie
	bool Created,
    // Czy rekord już istniejący
    bool Exists,
	// Id w momencie importu, przy wszłym rozszerzeniu tabeli o ponowny eksport do KSeF w przypadku błędu weyrfikacji kodu i UPO 
	// w tym przypadku Created w true Exists w true dlatego Id w przypadku kolejnego importu / ponownej próby przetworzenia wymagane
	// aby przetworzyć wciąż ten sam rekord
	int IxvotiaId,
    // Status odpowiedz funkcji wewnętrznej importu, między innymi do kodu UPO i weryfikacji
    string Message);
