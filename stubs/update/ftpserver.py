#!/usr/bin/env python3
# The update server's configuration: Debian's FTP server pyftpdlib serving a folder to anonymous
# users on this machine. SIZE is answered in ASCII mode too, as the Windows servers that Device
# Centre was written against do: it asks the size before any binary transfer.
# Use: ftpserver.py <folder>
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        kind, self._current_type = self._current_type, 'i'
        try:
            return FTPHandler.ftp_SIZE(self, path)
        finally:
            self._current_type = kind


authorizer = DummyAuthorizer()
authorizer.add_anonymous(sys.argv[1])
Handler.authorizer = authorizer
FTPServer(("127.0.0.1", 21), Handler).serve_forever()
