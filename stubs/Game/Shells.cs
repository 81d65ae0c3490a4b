// Stand-in for the game: empty shells of types whose stand-ins are being written (temporary, emptied as they land).
